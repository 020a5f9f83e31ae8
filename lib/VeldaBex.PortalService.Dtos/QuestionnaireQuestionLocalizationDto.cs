namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A question's text in one language, with its own list of options for that language.
/// </summary>
public class QuestionnaireQuestionLocalizationDto
{
    public string LanguageCode { get; set; } = string.Empty;
    public string QuestionText { get; set; } = string.Empty;
    public List<QuestionnaireQuestionOptionDto> QuestionOptions { get; set; } = new();
}
