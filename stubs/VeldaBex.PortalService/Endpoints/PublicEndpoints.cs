// Stand-in for the portal's own back-end server (which cannot be had): what it shows before sign-in
// (announcements, the customer's theme and languages, public images).
namespace VeldaBex.PortalService.Endpoints;

public static class PublicEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        // The anchored announcement is the landing page's title whatever its access level.
        pub.MapGet("/infonews/anchored", (Store store) =>
            store.InfoNews.FirstOrDefault(n => n.AnchoredHomePage) is { } news ? Results.Ok(news) : Results.NoContent());

        pub.MapGet("/infonews", (Store store, int section = 0) =>
            store.InfoNews.Where(n => n.IsPublic && n.Section == section).OrderByDescending(n => n.CreatedAt).ToList());

        // Terms are the texts outside the announcements' section 0.
        pub.MapGet("/terms", (Store store, int? section) =>
            store.InfoNews.Where(n => section is null ? n.Section != 0 : n.Section == section).ToList());

        pub.MapGet("/customers/{tenant}", (Store store, string tenant) =>
            store.Customer(tenant) is { } customer ? Results.Ok(customer) : Results.NotFound());

        pub.MapGet("/customers/{tenant}/theme", (Store store, string tenant) =>
            store.Customer(tenant) is { } customer && store.Themes.FirstOrDefault(t => t.CustomerId == customer.Id) is { } theme
                ? Results.Ok(theme.Theme) : Results.NotFound());

        pub.MapGet("/customers/{tenant}/languages", (Store store, string tenant) =>
            store.Customer(tenant) is null ? Results.NotFound() : Results.Ok(store.Languages));

        pub.MapGet("/attachments/{id:int}", (Store store, int id) =>
            store.Attachments.FirstOrDefault(a => a.Id == id && a.IsPublic) is { } file
                ? Results.File(file.Content, file.ContentType) : Results.NotFound());
    }
}
