namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// One currency. SettingsService.GetCurrenciesAsync lists them, and OrganizationDto holds one.
/// </summary>
public class CurrencyDto
{
    public int Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
}
