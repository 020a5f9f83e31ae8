using SDK.Interfaces.Messages;
using SDK.Utils;

namespace SDK.Clients.Messages;

public class MessagesService : IMessagesService
{
    private readonly HttpClient _http;

    public MessagesService(HttpClient http) => _http = http;

    public async Task<int> CountUnreadMessagesAsync() => await _http.GetOrDefaultAsync<int>("api/messages/unread/count");
}
