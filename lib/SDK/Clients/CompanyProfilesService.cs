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
}
