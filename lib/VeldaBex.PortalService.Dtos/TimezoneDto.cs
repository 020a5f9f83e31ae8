namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// One timezone. SettingsService.GetTimezonesAsync lists them.
/// </summary>
public class TimezoneDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>ISO 3166 alpha-2 code.</summary>
    public string CountryCode { get; set; } = string.Empty;
}
