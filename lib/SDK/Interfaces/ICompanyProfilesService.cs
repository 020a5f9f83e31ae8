using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.CompanyProfiles;

public interface ICompanyProfilesService
{
    /// <summary>The questionnaires an organisation must answer for its company profile, in a language.</summary>
    Task<List<OrganizationsRequirementDto>> GetOrganizationRequirementsAsync(int organizationId, string languageCode);
    /// <summary>The customer's company profiles with their titles per language.</summary>
    Task<List<CompanyProfileDto>> GetCompanyProfilesAsync();
}
