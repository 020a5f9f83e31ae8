namespace VeldaBex.PortalService.Dtos;

/// <summary>A CPV (Common Procurement Vocabulary) category of the customer.</summary>
public class CustomerCPVCategoryDto
{
    public string CpvCode { get; set; } = string.Empty;
    public List<CpvLocalizationDto> CpvLocalizations { get; set; } = new();
    /// <summary>Name of a MudBlazor Material icon.</summary>
    public string IconUrl { get; set; } = string.Empty;
    public string CategoryCpvcode { get; set; } = string.Empty;
}
