namespace VeldaBex.PortalService.Dtos;

/// <summary>The result of a VAT-number lookup at AADE (Greek tax authority); info is null when nothing was found.</summary>
public class AadeVatInfoDto
{
    public Dictionary<string, string>? info { get; set; }
}
