using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Attachment;

public interface IAttachmentService
{
    /// <summary>A public image (theme banner, logo, icons) as a data URL; null when there is none.</summary>
    Task<string?> GetPublicImageAsync(int attachmentId);
    /// <summary>A stored file's content; null when there is none.</summary>
    Task<Stream?> DownloadFile(int attachmentId, CancellationToken cancellationToken = default);
    /// <summary>One attachment category (folder) with its texts; null when unknown.</summary>
    Task<AttachmentCategoryDTO?> GetSingleAttachmentCategory(Guid attachmentCategoryCode, CancellationToken cancellationToken = default);
}
