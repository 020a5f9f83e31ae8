/*
 * Reads and changes portal users: the signed-in user, user counts, user search, an organisation's
 * user groups and invitation admins. The counts call GetOrDefaultAsync with int, so a 204 or 404
 * gives 0 instead of null. A user's fields and their user group are saved by two separate calls,
 * UpdateUserNewAsync and SaveCustomerUserGroup.
 */
using System.Net.Http.Json;
using SDK.Interfaces.User;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.User;

public class UserService : IUserService
{
    private readonly HttpClient _http;

    public UserService(HttpClient http) => _http = http;

    public Task<UserDto?> GetCurrentUserAsync() => _http.GetOrDefaultAsync<UserDto>("api/users/me");

    /// <summary>
    /// createdWithinDays 30 gives "api/users/count?createdWithinDays=30", and null sends no filter.
    /// </summary>
    public async Task<int> CountUsersAsync(int? createdWithinDays = null)
        => await _http.GetOrDefaultAsync<int>("api/users/count" + (createdWithinDays is null ? "" : $"?createdWithinDays={createdWithinDays}"));

    public async Task<int> CountPendingUsersAsync() => await _http.GetOrDefaultAsync<int>("api/users/pending/count");

    public async Task<SearchUserResultDto> SearchUsersAsync(SearchUserDto criteria)
    {
        var response = await _http.PostAsJsonAsync("api/users/search", criteria);
        // Unlike the reads above, every error status throws here, 404 included. A JSON null body
        // still yields a new SearchUserResultDto.
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<SearchUserResultDto>() ?? new();
    }

    public async Task<List<CustomerUserGroupDto>> GetCustomerUserGroups(int organizationId)
        => await _http.GetOrDefaultAsync<List<CustomerUserGroupDto>>($"api/organizations/{organizationId}/usergroups") ?? new();

    /// <summary>The role itself is saved by SaveCustomerUserGroup.</summary>
    public async Task<bool> UpdateUserNewAsync(int userId, string userGroupSystemCode, PatchUserDto patch)
        => (await _http.PatchAsJsonAsync($"api/users/{userId}", patch)).IsSuccessStatusCode;

    /// <summary>
    /// Only SystemCode is filled in the body that is sent.
    /// </summary>
    public async Task<bool> SaveCustomerUserGroup(int userId, string userGroupSystemCode)
        => (await _http.PutAsJsonAsync($"api/users/{userId}/usergroup", new CustomerUserGroupDto { SystemCode = userGroupSystemCode })).IsSuccessStatusCode;

    public Task<InvitationAdminDto?> GetInvitationAdminAsync(string referenceCode)
        => _http.GetOrDefaultAsync<InvitationAdminDto>($"public/invitations/{Uri.EscapeDataString(referenceCode)}/admin");
}
