namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A registration number type's description in one language.
/// </summary>
public class RegistrationNumberTypeLocalizationDto
{
    public string LanguageCode { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
}
