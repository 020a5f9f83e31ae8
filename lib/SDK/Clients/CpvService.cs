using SDK.Interfaces.Cpv;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Cpv;

public class CpvService : ICpvService
{
    private readonly HttpClient _http;

    public CpvService(HttpClient http) => _http = http;

    public async Task<List<CustomerCPVCategoryDto>> GetMainCpvCategoriesAsync(string languageCode)
        => await _http.GetOrDefaultAsync<List<CustomerCPVCategoryDto>>($"public/cpv-categories?languageCode={languageCode}") ?? new();
}
