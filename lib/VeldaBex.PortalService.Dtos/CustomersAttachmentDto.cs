namespace VeldaBex.PortalService.Dtos;

/// <summary>A file a supplier has uploaded to a category.</summary>
public class CustomersAttachmentDto
{
    public int AttachmentId { get; set; }
    public string FileName { get; set; } = string.Empty;
    public DateTime DateCreated { get; set; }
    public DateTime ExpirationDate { get; set; }
    public Guid? AttachmentCategoryCode { get; set; }
}
