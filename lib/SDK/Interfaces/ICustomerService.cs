using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Customer;

public interface ICustomerService
{
    /// <summary>The colours and images of the tenant; null when it has none.</summary>
    Task<CustomersThemeDto?> GetCustomerThemeAsync(string tenant);
    /// <summary>The tenant, with the modules it has.</summary>
    Task<CustomerDto?> GetCustomerAsync(string tenant);
}
