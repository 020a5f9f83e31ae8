using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Messages;

public interface IMessagesService
{
    /// <summary>Unread messages in the inbox of the signed-in user's organisation.</summary>
    Task<int> CountUnreadMessagesAsync();
    /// <summary>Messages a party has received (a user's own id stands for its organisation), with IsRead for that party.</summary>
    Task<List<MessageHeaderDto>> GetIncomingMessagesAsync(int partyId);
    /// <summary>Messages a party has sent.</summary>
    Task<List<MessageHeaderDto>> GetOutgoingMessagesAsync(int partyId);
    Task MarkAsReadAsync(Guid messageCode, int partyId);
    Task<List<MessagesAttachmentDto>> GetMessageAttachmentsAsync(Guid messageCode);
    /// <summary>The content of a message's attachment; null when there is none.</summary>
    Task<Stream?> DownloadAttachment(int messageAttachmentId, CancellationToken cancellationToken);
    /// <summary>Sends a message to RecipientsIds, with Attachments as "name|content type|base64" entries.</summary>
    Task CreateMessageAsync(MessageHeaderDto message);
    /// <summary>Removes a message from the party's inbox (asRecipient) or outbox; the other side keeps it.</summary>
    Task DeleteMessageAsync(Guid messageCode, int partyId, bool asRecipient);
}
