namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A questionnaire title in one language.
/// </summary>
public class QuestionnaireLocalizationDto
{
    public string LanguageCode { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
}
