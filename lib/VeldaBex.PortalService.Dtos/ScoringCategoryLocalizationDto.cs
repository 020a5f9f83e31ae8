namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A scoring category's description and help notes in one language.
/// </summary>
public class ScoringCategoryLocalizationDto
{
    public string LanguageCode { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string HelpNotes { get; set; } = string.Empty;
}
