/*
 * Client for CPV categories in a given language. It browses master categories and their children,
 * reads and replaces an organisation's codes, and reads an invitation's codes. Reads fall back to
 * an empty list. Writes call EnsureSuccessStatusCode, so a non-success status surfaces as an
 * HttpRequestException rather than a return value.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Cpv;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Cpv;

public class CpvService : ICpvService
{
    private readonly HttpClient _http;

    public CpvService(HttpClient http) => _http = http;

    public async Task<List<CustomerCPVCategoryDto>> GetCpvMasterCategoriesAsync(string languageCode, string? search = null)
        => await _http.GetOrDefaultAsync<List<CustomerCPVCategoryDto>>($"public/cpv/masters?languageCode={languageCode}" + (string.IsNullOrEmpty(search) ? "" : $"&search={Uri.EscapeDataString(search)}")) ?? new();

    public async Task<List<CustomerCPVCategoryDto>> GetCpvCategoriesByCpvCodeAsync(string masterCpvCode, string languageCode)
        => await _http.GetOrDefaultAsync<List<CustomerCPVCategoryDto>>($"public/cpv/masters/{masterCpvCode}?languageCode={languageCode}") ?? new();

    public async Task<List<CustomerCPVCategoryDto>> GetOrganizationCpvCategoriesAsync(int organizationId, string languageCode)
        => await _http.GetOrDefaultAsync<List<CustomerCPVCategoryDto>>($"api/organizations/{organizationId}/cpv?languageCode={languageCode}") ?? new();

    public async Task RemoveOrganizationCpvAsync(int organizationId, string cpvCode)
        => (await _http.DeleteAsync($"api/organizations/{organizationId}/cpv/{cpvCode}")).EnsureSuccessStatusCode();

    public async Task SaveCpvCategoriesAsync(int organizationId, List<string> cpvCodes)
        => (await _http.PutAsJsonAsync($"api/organizations/{organizationId}/cpv", cpvCodes)).EnsureSuccessStatusCode();

    public async Task SaveRegistrationCpvCategoriesAsync(int organizationId, List<string> cpvCodes)
        => (await _http.PutAsJsonAsync($"public/registration/organizations/{organizationId}/cpv", cpvCodes)).EnsureSuccessStatusCode();

    public async Task<List<CustomerCPVCategoryDto>> GetInvitationCpvCategoriesAsync(string referenceCode, string languageCode)
        => await _http.GetOrDefaultAsync<List<CustomerCPVCategoryDto>>($"public/invitations/{Uri.EscapeDataString(referenceCode)}/cpv?languageCode={languageCode}") ?? new();
}
