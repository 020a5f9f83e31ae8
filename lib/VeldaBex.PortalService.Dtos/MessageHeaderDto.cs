/*
 * A message header with its sender, recipients and attachments held as plain lists.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>A message between organisations.</summary>
public class MessageHeaderDto
{
    public Guid MessageCode { get; set; }
    public Guid? ParentMessageCode { get; set; }
    public int SenderPartyId { get; set; }
    /// <summary>Sender display name.</summary>
    public string CreatedBy { get; set; } = string.Empty;
    public DateTime DateCreated { get; set; }
    public string Subject { get; set; } = string.Empty;
    /// <summary>HTML.</summary>
    public string MessageBody { get; set; } = string.Empty;
    /// <summary>
    /// IsRead and HasAttachments are nullable, so null means the server sent no value.
    /// </summary>
    public bool? IsRead { get; set; }
    public bool? HasAttachments { get; set; }
    /// <summary>
    /// Recipients and RecipientsIds are separate lists. Nothing here keeps them the same length or
    /// order.
    /// </summary>
    public List<string> Recipients { get; set; } = new();
    public List<int> RecipientsIds { get; set; } = new();
    /// <summary>"name|&lt;second&gt;|&lt;base64&gt;" entries.</summary>
    public List<string> Attachments { get; set; } = new();
}
