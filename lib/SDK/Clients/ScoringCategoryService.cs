using System.Net.Http.Json;
using SDK.Interfaces.Scoring;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Scoring;

public class ScoringCategoryService : IScoringCategoryService
{
    private readonly HttpClient _http;

    public ScoringCategoryService(HttpClient http) => _http = http;

    public async Task<List<ScoringEntryDto>> GetScoringEntriesAsync(string organizationIdentifier)
        => await _http.GetOrDefaultAsync<List<ScoringEntryDto>>($"api/companies/{Uri.EscapeDataString(organizationIdentifier)}/scoring") ?? new();

    public async Task<bool> SaveScoringEntriesAsync(string organizationIdentifier, List<ScoringEntryDto> entries)
        => (await _http.PutAsJsonAsync($"api/companies/{Uri.EscapeDataString(organizationIdentifier)}/scoring", entries)).IsSuccessStatusCode;
}
