namespace VeldaBex.PortalService.Dtos;

public class SupplierRegistryDto
{
    public Guid SupplierRegistryCode { get; set; }
    /// <summary>How many months a registration in this registry lasts.</summary>
    public int ValidForMonths { get; set; }
    /// <summary>For a supplier, its own status in this registry (an AnswerApprovalStatusType name); null when not registered.</summary>
    public string? Status { get; set; }
    public List<SupplierRegistryLocalizationDto> SupplierRegistryLocalizations { get; set; } = new();
}
