using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.SupplierRegistries;

public interface ISupplierRegistriesService
{
    /// <summary>The customer's supplier registries (qualification systems) with their texts per language.</summary>
    Task<List<SupplierRegistryDto>> GetSupplierRegistriesAsync();
}
