namespace VeldaBex.PortalService.Dtos;

public class SupplierRegistryDto
{
    public List<SupplierRegistryLocalizationDto> SupplierRegistryLocalizations { get; set; } = new();
}
