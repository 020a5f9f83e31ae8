// Stand-in for the portal's own back-end server (which cannot be had): the signed-in user, its
// consents, and the user counts of the dashboard and the menu.
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class UserEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        api.MapGet("/users/me", (HttpContext ctx, Store store) =>
            store.User(ctx.User.UserId()) is { } user ? Results.Ok(user) : Results.NotFound());

        api.MapPost("/users/me/consents", (HttpContext ctx, Store store, ConsentDto consent) =>
        {
            var user = store.User(ctx.User.UserId());
            user.Consents.Remove(consent.ConsentCode);
            if (consent.Value) user.Consents.Add(consent.ConsentCode);
            return Results.NoContent();
        });

        api.MapGet("/users/count", (Store store, int? createdWithinDays) =>
            store.Users.Count(u => createdWithinDays is null || u.CreatedAt >= DateTime.UtcNow.AddDays(-createdWithinDays.Value)));

        // Staff administrators may activate every pending user, a supplier's administrator those of its own organisation.
        api.MapGet("/users/pending/count", (HttpContext ctx, Store store) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller is null || !caller.IsProfileAdmin) return 0;
            return store.Users.Count(u => u.Status == "Pending" && (!caller.IsSupplier || u.OrganizationId == caller.OrganizationId));
        });
    }
}
