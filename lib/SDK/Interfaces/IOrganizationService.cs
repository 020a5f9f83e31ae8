using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Organization;

public interface IOrganizationService
{
    /// <summary>Supplier organisations registered within the given number of days (all when null).</summary>
    Task<int> CountSuppliersAsync(int? createdWithinDays = null);
    /// <summary>The registered suppliers, or the companies of the global directory, that match the filter.</summary>
    Task<List<ViewOrganizationDto>> SearchOrganizationsAsync(OrganizationSearchDto filter);
    /// <summary>An organisation by its identifier (VAT country code and VAT number); null when there is none.</summary>
    Task<OrganizationDto?> GetOrganizationAsync(string identifier);
    Task<OrganizationDto?> GetOrganizationByIdAsync(int organizationId);
    Task<bool> UpdateOrganizationAsync(OrganizationDto organization);
    Task<bool> SetOrganizationStatusAsync(int organizationId, Enums.Status status);
    Task<bool> DeleteOrganizationAsync(int organizationId);
    /// <summary>Sends the invitation e-mail to the contacts of each company; each invitation gets its own reference code.</summary>
    Task<bool> InviteOrganizationsAsync(InviteOrganizationsDto invitation);
    /// <summary>The organisations as an .xlsx workbook; null when there is nothing to download.</summary>
    Task<Stream?> ExportOrganizationsAsync(ExportOrganizationsDtoCriteria criteria);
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
