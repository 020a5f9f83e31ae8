/*
 * Searches open tenders by POSTing the criteria as JSON to a public endpoint. An error status or a
 * JSON null body gives an empty list, so callers never get null.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Tender;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Tender;

public class TenderService : ITenderService
{
    private readonly HttpClient _http;

    public TenderService(HttpClient http) => _http = http;

    public async Task<List<TenderDto>> GetOpenTendersAsync(CompetitionSearchCriteria criteria)
    {
        using var response = await _http.PostAsJsonAsync("public/tenders/open/search", criteria);
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<List<TenderDto>>() ?? new() : new();
    }
}
