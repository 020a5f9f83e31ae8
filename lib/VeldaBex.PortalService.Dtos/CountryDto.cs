namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// One country. SettingsService.GetCountriesAsync lists them, and OrganizationDto holds one.
/// </summary>
public class CountryDto
{
    public int Id { get; set; }
    /// <summary>ISO 3166 alpha-2 code.</summary>
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    /// <summary>Currency code.</summary>
    public string Currency { get; set; } = string.Empty;
}
