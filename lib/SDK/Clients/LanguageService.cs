/*
 * Holds the languages of the tenant fixed at construction. CustomerLanguages starts empty and is
 * replaced only when GetCustomerLanguages runs, with an empty list when the GET yields nothing.
 */
using SDK.Interfaces.Language;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Language;

public class LanguageService : ILanguageService
{
    private readonly HttpClient _http;
    private readonly string _tenant;

    public LanguageService(HttpClient http, string tenant)
    {
        _http = http;
        _tenant = tenant;
    }

    public List<LanguageDto> CustomerLanguages { get; private set; } = new();

    public async Task GetCustomerLanguages()
        => CustomerLanguages = await _http.GetOrDefaultAsync<List<LanguageDto>>($"public/customers/{_tenant}/languages") ?? new();
}
