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
    /// <summary>One page of the users matching the criteria, within the signed-in user's reach.</summary>
    Task<SearchUserResultDto> SearchUsersAsync(SearchUserDto criteria);
    /// <summary>The roles a user of the organisation may hold.</summary>
    Task<List<CustomerUserGroupDto>> GetCustomerUserGroups(int organizationId);
    /// <summary>Saves a user's profile; false when the back-end refuses it.</summary>
    Task<bool> UpdateUserNewAsync(int userId, string userGroupSystemCode, PatchUserDto patch);
    /// <summary>Gives the user the role; a pending user becomes active.</summary>
    Task<bool> SaveCustomerUserGroup(int userId, string userGroupSystemCode);
    /// <summary>The administrator named in the invitation with the reference code; null when no invitation has that code.</summary>
    Task<InvitationAdminDto?> GetInvitationAdminAsync(string referenceCode);
}
