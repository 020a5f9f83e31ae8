namespace SDK.Interfaces.Attachment;

public interface IAttachmentService
{
    /// <summary>A public image (theme banner, logo, icons) as a data URL; null when there is none.</summary>
    Task<string?> GetPublicImageAsync(int attachmentId);
}
