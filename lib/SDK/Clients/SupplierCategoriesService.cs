using SDK.Interfaces.Category;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Category;

public class SupplierCategoriesService : ISupplierCategoriesService
{
    private readonly HttpClient _http;

    public SupplierCategoriesService(HttpClient http) => _http = http;

    public async Task<List<LanguageDto>> GetCustomerLanguagesAsync(string tenant)
        => await _http.GetOrDefaultAsync<List<LanguageDto>>($"public/customers/{tenant}/languages") ?? new();
}
