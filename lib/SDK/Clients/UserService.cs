using SDK.Interfaces.User;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.User;

public class UserService : IUserService
{
    private readonly HttpClient _http;

    public UserService(HttpClient http) => _http = http;

    public Task<UserDto?> GetCurrentUserAsync() => _http.GetOrDefaultAsync<UserDto>("api/users/me");

    public async Task<int> CountUsersAsync(int? createdWithinDays = null)
        => await _http.GetOrDefaultAsync<int>("api/users/count" + (createdWithinDays is null ? "" : $"?createdWithinDays={createdWithinDays}"));

    public async Task<int> CountPendingUsersAsync() => await _http.GetOrDefaultAsync<int>("api/users/pending/count");
}
