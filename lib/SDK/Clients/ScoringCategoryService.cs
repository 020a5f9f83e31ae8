/*
 * Wraps the portal API's scoring-category endpoints over an injected HttpClient, and resolves each
 * relative path against that client's base address. Reads go through GetOrDefaultAsync, so a 204
 * or 404 gives an empty list or null, and any other error status throws. The writes report an
 * error status as false, or as null for creation, instead of throwing. Each organizationIdentifier
 * passes through Uri.EscapeDataString, so characters such as '/' or '?' stay inside one path
 * segment.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Scoring;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Scoring;

public class ScoringCategoryService : IScoringCategoryService
{
    private readonly HttpClient _http;

    public ScoringCategoryService(HttpClient http) => _http = http;

    public async Task<List<ScoringCategoryDto>> GetScoringCategoriesAsync()
        => await _http.GetOrDefaultAsync<List<ScoringCategoryDto>>("api/scoring-categories") ?? new();

    public Task<ScoringCategoryDto?> GetScoringCategoryAsync(Guid scoringCategoryCode)
        => _http.GetOrDefaultAsync<ScoringCategoryDto>($"api/scoring-categories/{scoringCategoryCode}");

    public async Task<Guid?> CreateScoringCategoryAsync(ScoringCategoryDto category)
    {
        using var response = await _http.PostAsJsonAsync("api/scoring-categories", category);
        // The body is read only on a success status, as a bare JSON Guid holding the new
        // category's code. An error status returns null without reading the body.
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<Guid>() : null;
    }

    /// <summary>
    /// The URL takes its code from category.ScoringCategoryCode, so the DTO must carry the code of
    /// a category that already exists.
    /// </summary>
    public async Task<bool> UpdateScoringCategoryAsync(ScoringCategoryDto category)
        => (await _http.PutAsJsonAsync($"api/scoring-categories/{category.ScoringCategoryCode}", category)).IsSuccessStatusCode;

    public async Task<bool> DeleteScoringCategoryAsync(Guid scoringCategoryCode)
        => (await _http.DeleteAsync($"api/scoring-categories/{scoringCategoryCode}")).IsSuccessStatusCode;

    /// <summary>
    /// tenant goes into the path as given, without escaping.
    /// </summary>
    public async Task<List<LanguageDto>> GetLanguagesAsync(string tenant)
        => await _http.GetOrDefaultAsync<List<LanguageDto>>($"public/customers/{tenant}/languages") ?? new();
    public async Task<List<ScoringEntryDto>> GetScoringEntriesAsync(string organizationIdentifier)
        => await _http.GetOrDefaultAsync<List<ScoringEntryDto>>($"api/companies/{Uri.EscapeDataString(organizationIdentifier)}/scoring") ?? new();

    /// <summary>
    /// The whole list is sent in a single PUT.
    /// </summary>
    public async Task<bool> SaveScoringEntriesAsync(string organizationIdentifier, List<ScoringEntryDto> entries)
        => (await _http.PutAsJsonAsync($"api/companies/{Uri.EscapeDataString(organizationIdentifier)}/scoring", entries)).IsSuccessStatusCode;
}
