using SDK.Interfaces.User;

namespace SDK.Clients.User;

public class UserService : IUserService
{
    private readonly HttpClient _http;

    public UserService(HttpClient http) => _http = http;
}
