/*
 * Reads a tenant's theme and customer record from public routes; both pass on whatever
 * GetOrDefaultAsync yields, so callers must handle null.
 */
using SDK.Interfaces.Customer;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Customer;

public class CustomerService : ICustomerService
{
    private readonly HttpClient _http;

    public CustomerService(HttpClient http) => _http = http;

    public Task<CustomersThemeDto?> GetCustomerThemeAsync(string tenant)
        => _http.GetOrDefaultAsync<CustomersThemeDto>($"public/customers/{tenant}/theme");

    public Task<CustomerDto?> GetCustomerAsync(string tenant)
        => _http.GetOrDefaultAsync<CustomerDto>($"public/customers/{tenant}");
}
