using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.SupplierRegistries;

public interface ISupplierRegistriesService
{
    /// <summary>The customer's supplier registries (qualification systems) with their texts per language; for a supplier with its own status.</summary>
    Task<List<SupplierRegistryDto>> GetSupplierRegistriesAsync();
    /// <summary>The suppliers registered in the registry.</summary>
    Task<List<RegisteredSupplierDto>> GetRegisteredSuppliersAsync(Guid supplierRegistryCode);
    /// <summary>Registers the organisations in the registry from start to due.</summary>
    Task<bool> RegisterSuppliersAsync(Guid supplierRegistryCode, List<int> organizationIds, DateTime registrationStarted, DateTime registrationDueDate);
    /// <summary>Changes a registered supplier's status, with its reason (and dates when approved).</summary>
    Task<bool> UpdateRegisteredSupplierStatusAsync(Guid supplierRegistryCode, int organizationId, RegistryStatusUpdateDto update);
    /// <summary>The files attached to the qualification-system text.</summary>
    Task<List<CustomersAttachmentDto>> GetPrePageAttachmentsAsync(int infoId);
    /// <summary>Attaches a file to the qualification-system text.</summary>
    Task<bool> UploadPrePageAttachmentAsync(int infoId, string fileName, string contentType, Stream content);
    /// <summary>Deletes a file attached to the qualification-system text.</summary>
    Task<bool> DeletePrePageAttachmentAsync(int attachmentId);
}
