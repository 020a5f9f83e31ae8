using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Organization;

public interface IOrganizationService
{
    /// <summary>Supplier organisations registered within the given number of days (all when null).</summary>
    Task<int> CountSuppliersAsync(int? createdWithinDays = null);
    /// <summary>The organisation as listed; null when there is none with that id.</summary>
    Task<ViewOrganizationDto?> GetViewOrganizationById(int id, CancellationToken cancellationToken);
    /// <summary>The supplier organisations, by name.</summary>
    Task<List<ViewOrganizationDto>> GetSupplierOrganizationsAsync();
    /// <summary>The supplier organisations, or (suppliers false) the buyer's own.</summary>
    Task<List<ViewOrganizationDto>> GetViewOrganizationsAsync(bool suppliers);
    /// <summary>The data of the company invited with the reference code; null when no invitation has that code.</summary>
    Task<OrganizationDto?> GetOrganizationByReferenceCodeAsync(string referenceCode);
    /// <summary>The CPV catalogue as a tree, each division filed under its group, with the organisation's codes checked.</summary>
    Task<List<OrganizationCpvCategoryDto>> GetCpvCategoriesAsync(int organizationId);
}
