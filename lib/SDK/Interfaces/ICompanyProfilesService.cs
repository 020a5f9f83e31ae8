using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.CompanyProfiles;

public interface ICompanyProfilesService
{
    /// <summary>The questionnaires an organisation must answer for its company profile, in a language.</summary>
    Task<List<OrganizationsRequirementDto>> GetOrganizationRequirementsAsync(int organizationId, string languageCode);
    /// <summary>Every company profile with its texts in each language.</summary>
    Task<List<CompanyProfileDto>> GetCompanyProfilesAsync();
    /// <summary>Gives an organisation that has just registered its company profile.</summary>
    Task<bool> AssignProfileToOrganizationAsync(AssignProfileToOrganizationDto assignProfile);
    /// <summary>Creates a profile; its new code, or null when refused.</summary>
    Task<string?> CreateCompanyProfileAsync(CompanyProfileDto profile);
    Task<bool> UpdateCompanyProfileAsync(CompanyProfileDto profile);
    /// <summary>False when refused, e.g. while organisations have the profile.</summary>
    Task<bool> DeleteCompanyProfileAsync(string profileCode);
}
