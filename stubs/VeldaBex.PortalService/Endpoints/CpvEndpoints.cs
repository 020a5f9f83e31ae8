// Stand-in for the portal's own back-end server (which cannot be had): the CPV catalogue (divisions and
// their codes) and the CPV codes of each organisation.
using VeldaBex.PortalService.Auth;

namespace VeldaBex.PortalService.Endpoints;

public static class CpvEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        // With a search text, the divisions that have a code or description containing it.
        pub.MapGet("/cpv/masters", (Store store, string languageCode, string? search) =>
            store.CpvCategories.Where(m => m.IsDivision && (string.IsNullOrEmpty(search) || store.CpvCategories.Any(c => c.Division == m.Division
                    && (c.Code.Contains(search, StringComparison.OrdinalIgnoreCase) || c.Titles.Values.Any(t => t.Contains(search, StringComparison.OrdinalIgnoreCase))))))
                .OrderBy(m => m.Code).Select(m => m.ToDto(languageCode)).ToList());

        pub.MapGet("/cpv/masters/{code}", (Store store, string code, string languageCode) =>
            store.CpvCategories.Where(c => !c.IsDivision && c.Division == code[..2]).OrderBy(c => c.Code).Select(c => c.ToDto(languageCode)).ToList());

        api.MapGet("/organizations/{id:int}/cpv", (HttpContext ctx, Store store, int id, string languageCode) =>
            MayEdit(ctx, store, id)
                ? Results.Ok(store.OrganizationCpvs.Where(o => o.OrganizationId == id).Join(store.CpvCategories, o => o.CpvCode, c => c.Code, (o, c) => c.ToDto(languageCode)).ToList())
                : Results.Forbid());

        api.MapDelete("/organizations/{id:int}/cpv/{code}", (HttpContext ctx, Store store, int id, string code) =>
        {
            if (!MayEdit(ctx, store, id)) return Results.Forbid();
            store.OrganizationCpvs.RemoveAll(o => o.OrganizationId == id && o.CpvCode == code);
            return Results.NoContent();
        });

        api.MapPut("/organizations/{id:int}/cpv", (HttpContext ctx, Store store, int id, List<string> cpvCodes) =>
        {
            if (!MayEdit(ctx, store, id)) return Results.Forbid();
            if (cpvCodes.Any(code => store.CpvCategories.All(c => c.Code != code))) return Results.BadRequest();
            store.OrganizationCpvs.RemoveAll(o => o.OrganizationId == id);
            store.OrganizationCpvs.AddRange(cpvCodes.Distinct().Select(code => new OrganizationCpv(id, code)));
            return Results.NoContent();
        });
    }

    // The buyer's staff may change every organisation's codes, a supplier's users those of their own.
    private static bool MayEdit(HttpContext ctx, Store store, int id) =>
        store.User(ctx.User.UserId()) is { } caller && (!caller.IsSupplier || caller.OrganizationId == id);
}
