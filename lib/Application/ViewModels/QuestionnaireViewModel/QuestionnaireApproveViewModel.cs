/*
 * Loads one supplier questionnaire reply for review and passes approval decisions on each answer
 * to the back-end. InitializeModel either uses the reply code it was given or derives one from the
 * organisation's replies. SupplierReply is replaced only when a reply is found and otherwise stays
 * an empty DTO. The reply's overall status is changed only locally, by
 * UptateQuestionnaireReplyStatus.
 */
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Questionnaire;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.QuestionnaireViewModel;

/// <summary>Staff approve or reject a supplier's reply, per answer or as a whole.</summary>
public class QuestionnaireApproveViewModel
{
    private readonly IQuestionnairesService _questionnairesService;
    private readonly IAttachmentService _attachmentService;
    private readonly Guid _replyCode;
    private readonly int _organizationId;

    /// <summary>Without a reply code, the organisation's newest reply waiting for approval (else its newest) is shown.</summary>
    public QuestionnaireApproveViewModel(IQuestionnairesService questionnairesService, IAttachmentService attachmentService, Guid replyCode, int organizationId = 0)
    {
        _questionnairesService = questionnairesService;
        _attachmentService = attachmentService;
        _replyCode = replyCode;
        _organizationId = organizationId;
    }

    public SupplierReplyDto SupplierReply { get; private set; } = new();

    public async Task InitializeModel()
    {
        var replyCode = _replyCode;
        if (replyCode == Guid.Empty && _organizationId > 0)
        {
            var replies = await _questionnairesService.GetQuestionnaireRepliesAsync(_organizationId);
            // The first Waiting reply in the order the service returns is taken, else the first
            // reply. With no replies the code stays Guid.Empty and nothing is loaded.
            replyCode = (replies.FirstOrDefault(r => r.Status == nameof(ReplyStatusType.Waiting)) ?? replies.FirstOrDefault())?.ReplyCode ?? Guid.Empty;
        }
        if (replyCode != Guid.Empty) SupplierReply = await _questionnairesService.GetQuestionnaireReplyAsync(replyCode) ?? new SupplierReplyDto();
    }

    /// <summary>
    /// A question without an answer or answer code returns false without calling the service.
    /// </summary>
    public Task<bool> SetApproveStatus(QuestionnaireReplyQuestionDto question, string status)
        => question.QuestionnaireReplyAnswer?.ReplyAnswerCode is { } answerCode
            ? _questionnairesService.SetAnswerApprovalStatusAsync(answerCode, status)
            : Task.FromResult(false);

    /// <summary>
    /// Sections with a null question list and questions without an answer are skipped, so every
    /// item returned is non-null.
    /// </summary>
    public List<QuestionnaireReplyAnswerDto> GetAllQuestionnaireReplyAnswers()
        => SupplierReply.ReplySections.SelectMany(s => s.QuestionnaireReplyQuestionDtos ?? Enumerable.Empty<QuestionnaireReplyQuestionDto>())
            .Select(q => q.QuestionnaireReplyAnswer).Where(a => a is not null).ToList();

    public void UptateQuestionnaireReplyStatus(string status) => SupplierReply.Status = status;
}
