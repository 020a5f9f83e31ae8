using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Attachment;

public interface IAttachmentService
{
    /// <summary>A public image (theme banner, logo, icons) as a data URL; null when there is none.</summary>
    Task<string?> GetPublicImageAsync(int attachmentId);

    /// <summary>The attachment categories (folders) the signed-in user may see, with the count of organisations that have files in each.</summary>
    Task<List<AttachmentCategoryDTO>> GetAttachmentCategoriesAsync();
    Task<AttachmentCategoryDTO> GetSingleAttachmentCategory(Guid attachmentCategoryCode, CancellationToken cancellationToken = default);
    /// <summary>Creates the category; the answer carries its new code (null when refused).</summary>
    Task<AttachmentCategoryDTO?> CreateAttachmentCategoryAsync(AttachmentCategoryDTO category);
    Task<bool> UpdateAttachmentCategoryAsync(AttachmentCategoryDTO category);
    /// <summary>Deletes the category and all its files.</summary>
    Task<bool> DeleteAttachmentCategoryAsync(Guid attachmentCategoryCode);

    /// <summary>The organisations with files in the category, each with its files (a supplier gets only its own).</summary>
    Task<List<AttachmentOrganizationDto>> GetCategoryOrganizationsAsync(Guid attachmentCategoryCode);
    /// <summary>The organisation's file count per category.</summary>
    Task<List<CategoryFileCountDto>> GetCategoryFileCountsAsync(int organizationId);
    /// <summary>Stores a file of the organisation in the category; refused when the category needs an expiry date and none is given.</summary>
    Task<bool> UploadCustomerAttachmentAsync(Guid attachmentCategoryCode, int organizationId, string fileName, string contentType, Stream content, DateTime? expirationDate);
    /// <summary>The content of a stored file; null when there is none.</summary>
    Task<Stream?> DownloadFile(int attachmentId, CancellationToken cancellationToken = default);
    Task<bool> DeleteCustomerAttachement(int attachmentId);
    /// <summary>The files expiring between the two dates, grouped per organisation (a supplier gets only its own).</summary>
    Task<List<AttachmentOrganizationDto>> GetExpiringAttachmentsAsync(DateTime fromDate, DateTime toDate);
}
