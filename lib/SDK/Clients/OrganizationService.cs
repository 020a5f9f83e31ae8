/*
 * Client for organisations. It counts and searches suppliers, reads one by identifier, id, view or
 * invitation reference, and updates, changes status, deletes, invites and exports. Search throws
 * on a non-success status via EnsureSuccessStatusCode, while the other writes report a bool and
 * single reads may yield null. Lists fall back to empty, and export returns a stream or null.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Organization;
using SDK.Utils;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Organization;

public class OrganizationService : IOrganizationService
{
    private readonly HttpClient _http;

    public OrganizationService(HttpClient http) => _http = http;

    public async Task<int> CountSuppliersAsync(int? createdWithinDays = null)
        => await _http.GetOrDefaultAsync<int>("api/organizations/suppliers/count" + (createdWithinDays is null ? "" : $"?createdWithinDays={createdWithinDays}"));

    public async Task<List<ViewOrganizationDto>> SearchOrganizationsAsync(OrganizationSearchDto filter)
    {
        var response = await _http.PostAsJsonAsync("api/companies/search", filter);
        response.EnsureSuccessStatusCode();
        // A success with a null JSON body still yields an empty list.
        return await response.Content.ReadFromJsonAsync<List<ViewOrganizationDto>>() ?? new();
    }

    public Task<OrganizationDto?> GetOrganizationAsync(string identifier)
        => _http.GetOrDefaultAsync<OrganizationDto>($"api/companies/{Uri.EscapeDataString(identifier)}");

    public Task<OrganizationDto?> GetOrganizationByIdAsync(int organizationId)
        => _http.GetOrDefaultAsync<OrganizationDto>($"api/companies/id/{organizationId}");

    public async Task<bool> UpdateOrganizationAsync(OrganizationDto organization)
        => (await _http.PutAsJsonAsync($"api/companies/id/{organization.Id}", organization)).IsSuccessStatusCode;

    public async Task<bool> SetOrganizationStatusAsync(int organizationId, Enums.Status status)
        => (await _http.PutAsJsonAsync($"api/companies/id/{organizationId}/status", status)).IsSuccessStatusCode;

    public async Task<bool> DeleteOrganizationAsync(int organizationId)
        => (await _http.DeleteAsync($"api/companies/id/{organizationId}")).IsSuccessStatusCode;

    public async Task<bool> InviteOrganizationsAsync(InviteOrganizationsDto invitation)
        => (await _http.PostAsJsonAsync("api/companies/invitations", invitation)).IsSuccessStatusCode;

    public async Task<Stream?> ExportOrganizationsAsync(ExportOrganizationsDtoCriteria criteria)
    {
        var response = await _http.PostAsJsonAsync("api/companies/export", criteria);
        // On success the stream comes from the response content, which is left undisposed so the
        // caller can read it.
        if (!response.IsSuccessStatusCode) return null;
        return await response.Content.ReadAsStreamAsync();
    }
    public Task<ViewOrganizationDto?> GetViewOrganizationById(int id, CancellationToken cancellationToken)
        => _http.GetOrDefaultAsync<ViewOrganizationDto>($"api/organizations/{id}/view", cancellationToken);

    public async Task<List<ViewOrganizationDto>> GetSupplierOrganizationsAsync()
        => await _http.GetOrDefaultAsync<List<ViewOrganizationDto>>("api/organizations/suppliers") ?? new();

    public async Task<List<ViewOrganizationDto>> GetViewOrganizationsAsync(bool suppliers)
        => await _http.GetOrDefaultAsync<List<ViewOrganizationDto>>($"api/organizations/names?suppliers={suppliers}") ?? new();

    public Task<OrganizationDto?> GetOrganizationByReferenceCodeAsync(string referenceCode)
        => _http.GetOrDefaultAsync<OrganizationDto>($"public/invitations/{Uri.EscapeDataString(referenceCode)}/organization");
    public async Task<List<OrganizationCpvCategoryDto>> GetCpvCategoriesAsync(int organizationId)
        => await _http.GetOrDefaultAsync<List<OrganizationCpvCategoryDto>>($"api/organizations/{organizationId}/cpv-categories") ?? new();
}
