namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A supplier registry's title and short description in one language.
/// </summary>
public class SupplierRegistryLocalizationDto
{
    public string LanguageCode { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string ShortDescription { get; set; } = string.Empty;
}
