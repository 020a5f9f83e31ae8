// Stand-in for the portal's own back-end server (which cannot be had): the administrators' user
// search, the roles and the profile and role changes of /user and /supplierusers.
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace VeldaBex.PortalService.Endpoints;

public static class UserManagementEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        // Staff search every organisation, a supplier's users only their own.
        api.MapPost("/users/search", (HttpContext ctx, Store store, SearchUserDto criteria) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller is null) return Results.Forbid();
            var organizationId = caller.IsSupplier ? caller.OrganizationId : criteria.OrganizationId;
            var found = store.Users
                .Select(store.MiniView)
                .Where(u => organizationId == 0 || u.OrganizationId == organizationId)
                .Where(u => Matches(u.OrganizationName, criteria.OrganizationName))
                .Where(u => Matches($"{u.FirstName} {u.LastName}", criteria.FullName) || Matches(u.Username, criteria.FullName))
                .Where(u => Matches(u.Email, criteria.Email))
                .Where(u => HasStatus(u.Status, criteria.UserStatusCode))
                .OrderBy(u => u.LastName).ThenBy(u => u.FirstName)
                .ToList();
            var pageSize = Math.Max(1, criteria.PageSize);
            return Results.Ok(new SearchUserResultDto
            {
                Users = found.Skip(Math.Max(0, criteria.Page) * pageSize).Take(pageSize).ToList(),
                TotalCount = found.Count,
            });
        });

        api.MapGet("/organizations/{id:int}/view", (Store store, int id) =>
            store.Organization(id) is { } organization
                ? Results.Ok(new ViewOrganizationDto { Id = organization.Id, Name = organization.Name, RegistrationNumber = organization.RegistrationNumber, Description = organization.Description })
                : Results.NotFound());

        api.MapGet("/organizations/{id:int}/usergroups", (Store store, int id) =>
            store.UserGroupsOf(id).Select(g => new CustomerUserGroupDto { SystemCode = g.SystemCode, CustomerUserGroupCode = g.CustomerUserGroupCode }).ToList());

        api.MapPatch("/users/{id:int}", (HttpContext ctx, Store store, int id, PatchUserDto patch) =>
        {
            var user = store.User(id);
            if (user is null) return Results.NotFound();
            if (!MayManage(store.User(ctx.User.UserId()), user)) return Results.Forbid();
            if (string.IsNullOrWhiteSpace(patch.Email))
                return Results.ValidationProblem(new Dictionary<string, string[]> { ["Email"] = new[] { "The e-mail is required." } });
            user.FirstName = patch.FirstName;
            user.LastName = patch.LastName;
            user.Email = patch.Email;
            user.JobTitle = patch.JobTitle;
            user.Address = patch.Address ?? new AddressDto();
            return Results.NoContent();
        });

        // Giving a role activates a pending user. An organisation has one administrator: whoever
        // becomes it takes the place of the former, who keeps a plain user's role.
        api.MapPut("/users/{id:int}/usergroup", (HttpContext ctx, Store store, int id, CustomerUserGroupDto group) =>
        {
            var user = store.User(id);
            if (user is null) return Results.NotFound();
            if (!MayManage(store.User(ctx.User.UserId()), user)) return Results.Forbid();
            if (!store.UserGroupsOf(user.OrganizationId).Any(g => g.SystemCode == group.SystemCode)) return Results.BadRequest();
            var isAdmin = group.SystemCode is nameof(CustomerUserGroup.AccessAdmin) or nameof(CustomerUserGroup.ACL_CP_SHARING_ADMIN);
            if (isAdmin && !user.IsProfileAdmin)
            {
                foreach (var former in store.Users.Where(u => u.OrganizationId == user.OrganizationId && u.IsProfileAdmin))
                {
                    former.IsProfileAdmin = false;
                    former.UserGroup = "AccessUser";
                }
            }
            user.UserGroup = group.SystemCode;
            user.IsProfileAdmin = isAdmin;
            if (user.Status == "Pending") user.Status = "Active";
            return Results.NoContent();
        });
    }

    /// <summary>Administrators manage users as far as they may activate them: staff every user, a supplier's its own organisation's.</summary>
    private static bool MayManage(StoredUser caller, StoredUser user) =>
        caller is not null && caller.IsProfileAdmin && (!caller.IsSupplier || caller.OrganizationId == user.OrganizationId);

    private static bool Matches(string value, string part) =>
        string.IsNullOrWhiteSpace(part) || (value ?? string.Empty).Contains(part.Trim(), StringComparison.CurrentCultureIgnoreCase);

    /// <summary>0 is any status; a pending user is not active yet, so it counts as inactive.</summary>
    private static bool HasStatus(string status, int statusCode) => (Status)statusCode switch
    {
        0 => true,
        Status.Inactive => status is "Inactive" or "Pending",
        var code => status == code.ToString(),
    };
}
