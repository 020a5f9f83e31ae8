using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.User;

public interface IUserService
{
    /// <summary>The signed-in user.</summary>
    Task<UserDto?> GetCurrentUserAsync();
    /// <summary>Users registered within the given number of days (all users when null).</summary>
    Task<int> CountUsersAsync(int? createdWithinDays = null);
    /// <summary>Users waiting for activation that the signed-in user may activate.</summary>
    Task<int> CountPendingUsersAsync();
}
