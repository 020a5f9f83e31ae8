// Stand-in for the portal's own back-end server (which cannot be had): the staff's scoring and supplier
// categories, the CPV category groups and an organisation's CPV codes as a tree of the catalogue.
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class CategoryEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        api.MapGet("/scoring-categories", (Store store) => store.ScoringCategories);

        api.MapGet("/scoring-categories/{code:guid}", (Store store, Guid code) =>
            store.ScoringCategories.FirstOrDefault(c => c.ScoringCategoryCode == code) is { } category ? Results.Ok(category) : Results.NotFound());

        // A category needs a title in the fallback language.
        api.MapPost("/scoring-categories", (HttpContext ctx, Store store, ScoringCategoryDto category) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (!HasTitle(category.ScoringCategoryLocalizations.Select(l => (l.LanguageCode, l.Description)))) return Results.BadRequest();
            category.ScoringCategoryCode = Guid.NewGuid();
            store.ScoringCategories.Add(category);
            return Results.Ok(category.ScoringCategoryCode);
        });

        api.MapPut("/scoring-categories/{code:guid}", (HttpContext ctx, Store store, Guid code, ScoringCategoryDto category) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            var index = store.ScoringCategories.FindIndex(c => c.ScoringCategoryCode == code);
            if (index < 0) return Results.NotFound();
            if (!HasTitle(category.ScoringCategoryLocalizations.Select(l => (l.LanguageCode, l.Description)))) return Results.BadRequest();
            category.ScoringCategoryCode = code;
            store.ScoringCategories[index] = category;
            return Results.NoContent();
        });

        api.MapDelete("/scoring-categories/{code:guid}", (HttpContext ctx, Store store, Guid code) =>
            !IsStaff(ctx, store) ? Results.Forbid()
            : store.ScoringCategories.RemoveAll(c => c.ScoringCategoryCode == code) > 0 ? Results.NoContent() : Results.NotFound());

        api.MapGet("/supplier-categories", (Store store) => store.SupplierCategories);

        api.MapPost("/supplier-categories", (HttpContext ctx, Store store, CustomersCategoryDto category) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (!HasTitle(category.CustomersCategoryLocalizations.Select(l => (l.LanguageCode, l.Description)))) return Results.BadRequest();
            category.CustomerCategoryCode = Guid.NewGuid();
            store.SupplierCategories.Add(category);
            return Results.Ok(category.CustomerCategoryCode);
        });

        api.MapPut("/supplier-categories/{code:guid}", (HttpContext ctx, Store store, Guid code, CustomersCategoryDto category) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            var index = store.SupplierCategories.FindIndex(c => c.CustomerCategoryCode == code);
            if (index < 0) return Results.NotFound();
            if (!HasTitle(category.CustomersCategoryLocalizations.Select(l => (l.LanguageCode, l.Description)))) return Results.BadRequest();
            category.CustomerCategoryCode = code;
            store.SupplierCategories[index] = category;
            return Results.NoContent();
        });

        api.MapDelete("/supplier-categories/{code:guid}", (HttpContext ctx, Store store, Guid code) =>
            !IsStaff(ctx, store) ? Results.Forbid()
            : store.SupplierCategories.RemoveAll(c => c.CustomerCategoryCode == code) > 0 ? Results.NoContent() : Results.NotFound());

        api.MapGet("/cpv-category-groups", (Store store) =>
            store.CpvCategoryGroups.Select(g => new CpvCategoryGroupDto { Id = g.Id, Description = g.Description }).ToList());

        // The whole catalogue as a tree (each code under the nearest code its digits continue), the
        // divisions filed under their group, the organisation's codes checked.
        api.MapGet("/organizations/{id:int}/cpv-categories", (HttpContext ctx, Store store, int id) =>
        {
            if (store.User(ctx.User.UserId()) is not { } caller || (caller.IsSupplier && caller.OrganizationId != id)) return Results.Forbid();
            if (store.Organization(id) is null) return Results.NotFound();
            var codes = store.OrganizationCpvs.Where(o => o.OrganizationId == id).Select(o => o.CpvCode).ToHashSet();
            OrganizationCpvCategoryDto Node(CpvCategory c, string groupId) => new()
            {
                Code = c.Code,
                Description = c.Titles.GetValueOrDefault(Store.FallBackLanguage) ?? c.Titles.Values.First(),
                GroupId = groupId,
                Checked = codes.Contains(c.Code),
                Children = store.CpvCategories.Where(child => ParentOf(store, child) == c).OrderBy(child => child.Code).Select(child => Node(child, groupId)).ToList(),
            };
            return Results.Ok(store.CpvCategories.Where(c => c.IsDivision).OrderBy(c => c.Code)
                .Select(c => Node(c, store.CpvCategoryGroups.FirstOrDefault(g => g.Divisions.Contains(c.Division))?.Id ?? string.Empty)).ToList());
        });
    }

    private static bool HasTitle(IEnumerable<(string LanguageCode, string Description)> localizations) =>
        localizations.Any(l => l.LanguageCode == Store.FallBackLanguage && !string.IsNullOrWhiteSpace(l.Description));

    // The significant digits of a code: those before its trailing zeros, at least the division's two.
    private static string Digits(CpvCategory c) => c.Code[..8].TrimEnd('0').PadRight(2, '0');

    private static CpvCategory ParentOf(Store store, CpvCategory c) => c.IsDivision ? null
        : store.CpvCategories.Where(p => p != c && Digits(p).Length < Digits(c).Length && Digits(c).StartsWith(Digits(p))).MaxBy(p => Digits(p).Length);

    private static bool IsStaff(HttpContext ctx, Store store) => store.User(ctx.User.UserId()) is { IsSupplier: false };
}
