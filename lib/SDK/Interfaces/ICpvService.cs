using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Cpv;

public interface ICpvService
{
    /// <summary>The CPV divisions (main categories) in a language; with a search text only those with a code or description that matches.</summary>
    Task<List<CustomerCPVCategoryDto>> GetCpvMasterCategoriesAsync(string languageCode, string? search = null);
    /// <summary>The CPV codes under a division, in a language.</summary>
    Task<List<CustomerCPVCategoryDto>> GetCpvCategoriesByCpvCodeAsync(string masterCpvCode, string languageCode);
    /// <summary>An organisation's CPV codes, in a language.</summary>
    Task<List<CustomerCPVCategoryDto>> GetOrganizationCpvCategoriesAsync(int organizationId, string languageCode);
    Task RemoveOrganizationCpvAsync(int organizationId, string cpvCode);
    /// <summary>Replaces an organisation's CPV codes.</summary>
    Task SaveCpvCategoriesAsync(int organizationId, List<string> cpvCodes);
    /// <summary>Gives an organisation that has just registered its CPV codes.</summary>
    Task SaveRegistrationCpvCategoriesAsync(int organizationId, List<string> cpvCodes);
    /// <summary>The CPV codes the invitation with the reference code names for the company, in a language.</summary>
    Task<List<CustomerCPVCategoryDto>> GetInvitationCpvCategoriesAsync(string referenceCode, string languageCode);
}
