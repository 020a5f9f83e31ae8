/*
 * Reads the portal's reference lists and its public news and terms, and manages info-news items
 * and the current user's consents. A list result is never null, because a 204, a 404 or a JSON
 * null becomes an empty list. The GETs and SaveConsent throw HttpRequestException on any other
 * error status. The info-news writes report failure as false or 0 instead.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Settings;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Settings;

public class SettingsService : ISettingsService
{
    private readonly HttpClient _http;

    public SettingsService(HttpClient http) => _http = http;

    /// <summary>
    /// Returns null on 204 or 404. The token cancels both the request and the reading of the body.
    /// </summary>
    public async Task<InfoNewAdminDto?> GetAncoredTitleText(CancellationToken cancellationToken)
        => await _http.GetOrDefaultAsync<InfoNewAdminDto>("public/infonews/anchored", cancellationToken);

    /// <summary>
    /// section is always sent, so leaving it out asks for 0, which is Enums.Section.Announcements.
    /// The token comes first because section is optional.
    /// </summary>
    public async Task<List<InfoNewAdminDto>> GetInfoPublicNewsAsync(CancellationToken cancellationToken, int section = 0)
        => await _http.GetOrDefaultAsync<List<InfoNewAdminDto>>($"public/infonews?section={section}", cancellationToken) ?? new();

    /// <summary>
    /// Unlike GetInfoPublicNewsAsync, a null section sends no query string. A section of 2 gives
    /// "public/terms?section=2".
    /// </summary>
    public async Task<List<InfoNewAdminDto>> GetTermsAndConditionsAsync(CancellationToken cancellationToken = default, int? section = null)
        => await _http.GetOrDefaultAsync<List<InfoNewAdminDto>>("public/terms" + (section is null ? "" : $"?section={section}"), cancellationToken) ?? new();

    /// <summary>
    /// This call doesn't use GetOrDefaultAsync, so any non-success status throws, including 404.
    /// </summary>
    public async Task SaveConsent(string consentCode, bool value)
        => (await _http.PostAsJsonAsync("api/users/me/consents", new ConsentDto { ConsentCode = consentCode, Value = value })).EnsureSuccessStatusCode();

    public async Task<List<InfoNewAdminDto>> GetInfoNewsAsync()
        => await _http.GetOrDefaultAsync<List<InfoNewAdminDto>>("api/infonews") ?? new();

    /// <summary>
    /// The URL takes infoNew.Id, so the item must already exist on the server.
    /// </summary>
    public async Task<bool> UpdateInfoNew(InfoNewAdminDto infoNew, CancellationToken cancellationToken = default)
        => (await _http.PutAsJsonAsync($"api/infonews/{infoNew.Id}", infoNew, cancellationToken)).IsSuccessStatusCode;

    public async Task<int> CreateInfoNew(InfoNewAdminDto infoNew)
    {
        var response = await _http.PostAsJsonAsync("api/infonews", infoNew);
        // 0 stands for a failed create, so callers should treat it as meaning no item was made.
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<int>() : 0;
    }

    public async Task<bool> DeleteInfoNew(int id)
        => (await _http.DeleteAsync($"api/infonews/{id}")).IsSuccessStatusCode;
    public async Task<List<VatCountryDto>> GetVatCountriesAsync()
        => await _http.GetOrDefaultAsync<List<VatCountryDto>>("public/vat-countries") ?? new();

    public async Task<List<CountryDto>> GetCountriesAsync()
        => await _http.GetOrDefaultAsync<List<CountryDto>>("public/countries") ?? new();

    public async Task<List<LanguageDto>> GetLanguagesAsync()
        => await _http.GetOrDefaultAsync<List<LanguageDto>>("public/languages") ?? new();

    public async Task<List<TimezoneDto>> GetTimezonesAsync()
        => await _http.GetOrDefaultAsync<List<TimezoneDto>>("public/timezones") ?? new();

    public async Task<List<CurrencyDto>> GetCurrenciesAsync()
        => await _http.GetOrDefaultAsync<List<CurrencyDto>>("public/currencies") ?? new();

    /// <summary>
    /// Unlike the other lookups in this class, this one is under api/ and not public/.
    /// </summary>
    public async Task<List<CpvCategoryGroupDto>> GetAllCpvGategoriesGroupsAsync()
        => await _http.GetOrDefaultAsync<List<CpvCategoryGroupDto>>("api/cpv-category-groups") ?? new();
}
