/*
 * Client for company profiles. It lists profiles from the public route, assigns one to an
 * organisation during registration, and creates, updates or deletes profiles through the api
 * routes. Update and delete report success as a bool; create returns the new profile code, or null
 * on a non-success status.
 */
using System.Net.Http.Json;
using SDK.Interfaces.CompanyProfiles;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.CompanyProfiles;

public class CompanyProfilesService : ICompanyProfilesService
{
    private readonly HttpClient _http;

    public CompanyProfilesService(HttpClient http) => _http = http;

    public async Task<List<OrganizationsRequirementDto>> GetOrganizationRequirementsAsync(int organizationId, string languageCode)
        => await _http.GetOrDefaultAsync<List<OrganizationsRequirementDto>>($"api/organizations/{organizationId}/requirements?languageCode={languageCode}") ?? new();

    public async Task<List<CompanyProfileDto>> GetCompanyProfilesAsync()
        => await _http.GetOrDefaultAsync<List<CompanyProfileDto>>("public/company-profiles") ?? new();

    public async Task<bool> AssignProfileToOrganizationAsync(AssignProfileToOrganizationDto assignProfile)
        => (await _http.PostAsJsonAsync($"public/registration/organizations/{assignProfile.OrganizationId}/profile", assignProfile)).IsSuccessStatusCode;

    public async Task<string?> CreateCompanyProfileAsync(CompanyProfileDto profile)
    {
        using var response = await _http.PostAsJsonAsync("api/company-profiles", profile);
        // The body is read as a JSON string, so the server must answer with a quoted value such as
        // "P1" for the code to come back as P1.
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<string>() : null;
    }

    public async Task<bool> UpdateCompanyProfileAsync(CompanyProfileDto profile)
    {
        using var response = await _http.PutAsJsonAsync($"api/company-profiles/{profile.ProfileCode}", profile);
        return response.IsSuccessStatusCode;
    }

    public async Task<bool> DeleteCompanyProfileAsync(string profileCode)
    {
        using var response = await _http.DeleteAsync($"api/company-profiles/{profileCode}");
        return response.IsSuccessStatusCode;
    }
}
