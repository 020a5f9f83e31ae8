/*
 * Client for messages exchanged between parties. It counts unread messages, lists incoming and
 * outgoing headers per party, marks messages read, creates and deletes them, and fetches
 * attachments. Lists fall back to empty. Writes call EnsureSuccessStatusCode and throw on a
 * non-success status. An attachment download yields null on failure.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Messages;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Messages;

public class MessagesService : IMessagesService
{
    private readonly HttpClient _http;

    public MessagesService(HttpClient http) => _http = http;

    /// <summary>
    /// The count is passed on as GetOrDefaultAsync yields it, with no fallback of its own.
    /// </summary>
    public async Task<int> CountUnreadMessagesAsync() => await _http.GetOrDefaultAsync<int>("api/messages/unread/count");

    public async Task<List<MessageHeaderDto>> GetIncomingMessagesAsync(int partyId)
        => await _http.GetOrDefaultAsync<List<MessageHeaderDto>>($"api/messages/parties/{partyId}/incoming") ?? new();

    public async Task<List<MessageHeaderDto>> GetOutgoingMessagesAsync(int partyId)
        => await _http.GetOrDefaultAsync<List<MessageHeaderDto>>($"api/messages/parties/{partyId}/outgoing") ?? new();

    public async Task MarkAsReadAsync(Guid messageCode, int partyId)
        => (await _http.PostAsync($"api/messages/{messageCode}/read?partyId={partyId}", null)).EnsureSuccessStatusCode();

    public async Task<List<MessagesAttachmentDto>> GetMessageAttachmentsAsync(Guid messageCode)
        => await _http.GetOrDefaultAsync<List<MessagesAttachmentDto>>($"api/messages/{messageCode}/attachments") ?? new();

    public async Task<Stream?> DownloadAttachment(int messageAttachmentId, CancellationToken cancellationToken)
    {
        var response = await _http.GetAsync($"api/messages/attachments/{messageAttachmentId}", cancellationToken);
        // The response is left undisposed because the returned stream reads from its content.
        return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync(cancellationToken) : null;
    }

    public async Task CreateMessageAsync(MessageHeaderDto message)
        => (await _http.PostAsJsonAsync("api/messages", message)).EnsureSuccessStatusCode();

    public async Task DeleteMessageAsync(Guid messageCode, int partyId, bool asRecipient)
        => (await _http.DeleteAsync($"api/messages/{messageCode}?partyId={partyId}&asRecipient={asRecipient}")).EnsureSuccessStatusCode();
}
