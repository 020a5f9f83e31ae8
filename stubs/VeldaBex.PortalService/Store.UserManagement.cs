// Stand-in for the portal's own back-end server (which cannot be had): the roles a user may hold,
// what it keeps of each user for the administrators, and more users for the user search.
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<StoredUserGroup> UserGroups { get; } = new();

    private void LoadUserManagement(Seed seed)
    {
        UserGroups.AddRange(seed.UserGroups);
        foreach (var user in seed.MoreUsers) user.CreatedAt = DateTime.UtcNow.AddDays(-user.DaysAgo);
        Users.AddRange(seed.MoreUsers);
    }

    /// <summary>The roles the users of the organisation may hold: the buyer's staff or a supplier's.</summary>
    public IEnumerable<StoredUserGroup> UserGroupsOf(int organizationId) =>
        UserGroups.Where(g => g.ForSuppliers == (Organization(organizationId)?.IsSupplier ?? true));

    /// <summary>The user's role: the one given, else the one its administrator flag implies; none while pending.</summary>
    public string RoleOf(StoredUser user) => user.UserGroup
        ?? (user.Status == "Pending" ? null
            : !user.IsProfileAdmin ? "AccessUser"
            : user.IsSupplier ? nameof(CustomerUserGroup.ACL_CP_SHARING_ADMIN) : nameof(CustomerUserGroup.AccessAdmin));

    public MiniViewUserDto MiniView(StoredUser user)
    {
        var role = UserGroupsOf(user.OrganizationId).FirstOrDefault(g => g.SystemCode == RoleOf(user));
        return new MiniViewUserDto
        {
            Id = user.Id,
            UserId = user.Id.ToString(),
            Username = user.UserName,
            CcmUsername = user.UserName,
            FirstName = user.FirstName,
            LastName = user.LastName,
            Email = user.Email,
            JobTitle = user.JobTitle,
            OrganizationId = user.OrganizationId,
            OrganizationName = Organization(user.OrganizationId)?.Name ?? user.OrganizationName,
            Address = user.Address,
            UserGroup = role is null ? null : new CustomerUserGroupDto { SystemCode = role.SystemCode, CustomerUserGroupCode = role.CustomerUserGroupCode },
            Status = user.Status,
        };
    }
}

public partial class Seed
{
    public List<StoredUserGroup> UserGroups { get; set; } = new();
    /// <summary>Users beyond the signed-in ones of the Users section, registered long ago.</summary>
    public List<StoredUser> MoreUsers { get; set; } = new();
}

public partial class StoredUser
{
    public string JobTitle { get; set; } = string.Empty;
    public AddressDto Address { get; set; } = new();
    /// <summary>The role's SystemCode, once an administrator has given one (see Store.RoleOf).</summary>
    public string UserGroup { get; set; }
}

/// <summary>A role, offered to the buyer's staff or to the suppliers' users.</summary>
public class StoredUserGroup : CustomerUserGroupDto
{
    public bool ForSuppliers { get; set; }
}
