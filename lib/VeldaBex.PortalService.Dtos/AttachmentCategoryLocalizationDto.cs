namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// An attachment category's description and help notes in one language, keyed by LanguageCode.
/// </summary>
public class AttachmentCategoryLocalizationDto
{
    public string LanguageCode { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string HelpNotes { get; set; } = string.Empty;
}
