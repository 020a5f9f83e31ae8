/*
 * Fetches the replies of one organisation and orders them by ModifiedDate. The list is empty until
 * InitializeModel finishes, and each call replaces it wholesale.
 */
using SDK.Interfaces.Questionnaire;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.QuestionnaireViewModel;

/// <summary>An organisation's handed-in questionnaire replies, as staff list them on its company page.</summary>
public class QuestionnaireRepliesViewModel
{
    private readonly IQuestionnairesService _questionnairesService;
    private readonly int _organizationId;

    public QuestionnaireRepliesViewModel(IQuestionnairesService questionnairesService, int selectedOrganizationId)
    {
        _questionnairesService = questionnairesService;
        _organizationId = selectedOrganizationId;
    }

    public List<QuestionnaireReplyMiniDto> QuestionnaireReplies { get; private set; } = new();

    /// <summary>Newest first.</summary>
    public async Task InitializeModel()
        => QuestionnaireReplies = (await _questionnairesService.GetQuestionnaireRepliesAsync(_organizationId)).OrderByDescending(r => r.ModifiedDate).ToList();
}
