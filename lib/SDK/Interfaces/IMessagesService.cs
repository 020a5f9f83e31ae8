namespace SDK.Interfaces.Messages;

public interface IMessagesService
{
    /// <summary>Unread messages in the inbox of the signed-in user's organisation.</summary>
    Task<int> CountUnreadMessagesAsync();
}
