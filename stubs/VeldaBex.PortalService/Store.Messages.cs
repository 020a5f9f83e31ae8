// Stand-in for the portal's own back-end server (which cannot be had): the messages' attachments and
// each side's deletions, kept in memory.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<MessageAttachment> MessageAttachments { get; } = new();

    /// <summary>The organisation whose mailbox a party id names: a user's own id stands for its organisation;
    /// staff may open any organisation's mailbox by its id; null when the caller may not.</summary>
    public int? Mailbox(int callerId, int partyId)
    {
        var caller = User(callerId);
        if (caller is null) return null;
        if (partyId == caller.Id) return caller.OrganizationId;
        return caller.IsSupplier ? null : partyId;
    }

    public MessageHeaderDto Header(Message message, int mailbox) => new()
    {
        MessageCode = message.MessageCode,
        ParentMessageCode = message.ParentMessageCode,
        SenderPartyId = message.SenderPartyId,
        CreatedBy = Organization(message.SenderPartyId)?.Name ?? string.Empty,
        DateCreated = message.DateCreated,
        Subject = message.Subject,
        MessageBody = message.MessageBody,
        // The sender's own copy counts as read.
        IsRead = message.SenderPartyId == mailbox || message.ReadByPartyIds.Contains(mailbox),
        HasAttachments = MessageAttachments.Any(a => a.MessageCode == message.MessageCode),
        RecipientsIds = message.RecipientsIds.ToList(),
        Recipients = message.RecipientsIds.Select(id => Organization(id)?.Name ?? string.Empty).ToList(),
    };
}

public partial class Message
{
    public Guid? ParentMessageCode { get; set; }
    /// <summary>Recipients that deleted it from their inbox.</summary>
    public List<int> DeletedByPartyIds { get; set; } = new();
    public bool DeletedBySender { get; set; }
}

/// <summary>A file sent with a message.</summary>
public class MessageAttachment
{
    public int Id { get; set; }
    public Guid MessageCode { get; set; }
    public string FileName { get; set; }
    public string ContentType { get; set; }
    public byte[] Content { get; set; }
}
