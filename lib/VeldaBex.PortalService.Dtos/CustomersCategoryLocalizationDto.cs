namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A supplier category's text in one language, with its own IsActive flag for that language.
/// </summary>
public class CustomersCategoryLocalizationDto
{
    public string LanguageCode { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string HelpNotes { get; set; } = string.Empty;
    public bool IsActive { get; set; }
}
