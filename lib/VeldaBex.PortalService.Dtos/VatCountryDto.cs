namespace VeldaBex.PortalService.Dtos;

public class VatCountryDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>VAT-number prefix, e.g. "EL".</summary>
    public string Code { get; set; } = string.Empty;
    /// <summary>ISO 3166 alpha-2 code.</summary>
    public string Alpha2 { get; set; } = string.Empty;
}
