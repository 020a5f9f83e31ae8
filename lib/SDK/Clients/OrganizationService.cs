using SDK.Interfaces.Organization;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Organization;

public class OrganizationService : IOrganizationService
{
    private readonly HttpClient _http;

    public OrganizationService(HttpClient http) => _http = http;

    public async Task<int> CountSuppliersAsync(int? createdWithinDays = null)
        => await _http.GetOrDefaultAsync<int>("api/organizations/suppliers/count" + (createdWithinDays is null ? "" : $"?createdWithinDays={createdWithinDays}"));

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
