using Microsoft.AspNetCore.Components.Forms;
using SDK.Interfaces.Questionnaire;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.QuestionnaireViewModel;

/// <summary>The questionnaire list of the settings page, the Excel template and the upload of a filled-in one.</summary>
public class QustionnaireSettingViewModel
{
    /// <summary>The largest questionnaire file accepted for upload.</summary>
    private const long MaxExcelSize = 10 * 1024 * 1024;

    private readonly IQuestionnairesService _questionnairesService;
    private readonly string _languageCode;

    public QustionnaireSettingViewModel(IQuestionnairesService questionnairesService, string languageCode)
    {
        _questionnairesService = questionnairesService;
        _languageCode = languageCode;
    }

    public List<QuestionnaireInfoDto> questionnaireInfoDtos { get; set; } = new();

    /// <summary>Null shows the list; an empty one creates a questionnaire; else its code is edited.</summary>
    public QuestionnaireInfoDto? SelectedQuestionnaireInfo { get; set; }

    public async Task Initialize()
        => questionnaireInfoDtos = await _questionnairesService.GetQuestionnairesInfoAsync(_languageCode);

    public async Task UploadExcel(IBrowserFile file)
    {
        // The browser's stream reads asynchronously only, so it is copied before it is sent.
        using var stream = new MemoryStream();
        await file.OpenReadStream(MaxExcelSize).CopyToAsync(stream);
        stream.Position = 0;
        await _questionnairesService.UploadQuestionnaireAsync(stream, file.Name);
        await Initialize();
    }

    public Task<Stream?> DownloadTemplate() => _questionnairesService.DownloadQuestionnaireTemplateAsync();
}
