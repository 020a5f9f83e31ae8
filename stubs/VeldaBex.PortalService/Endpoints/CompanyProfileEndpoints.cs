// Stand-in for the portal's own back-end server (which cannot be had): the company profiles (legal
// entity types) with their titles per language and the questionnaires each requires; the list itself
// is public (RegistrationEndpoints).
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class CompanyProfileEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        api.MapPost("/company-profiles", (HttpContext ctx, Store store, CompanyProfileDto dto) =>
        {
            if (store.User(ctx.User.UserId()) is not { IsSupplier: false }) return Results.Forbid();
            var profile = new CompanyProfile { ProfileCode = Guid.NewGuid().ToString("N") };
            Save(profile, dto);
            store.CompanyProfiles.Add(profile);
            return Results.Ok(profile.ProfileCode);
        });

        api.MapPut("/company-profiles/{code}", (HttpContext ctx, Store store, string code, CompanyProfileDto dto) =>
        {
            if (store.User(ctx.User.UserId()) is not { IsSupplier: false }) return Results.Forbid();
            if (store.CompanyProfiles.FirstOrDefault(p => p.ProfileCode == code) is not { } profile) return Results.NotFound();
            Save(profile, dto);
            return Results.Ok(true);
        });

        // A profile that organisations still have stays.
        api.MapDelete("/company-profiles/{code}", (HttpContext ctx, Store store, string code) =>
        {
            if (store.User(ctx.User.UserId()) is not { IsSupplier: false }) return Results.Forbid();
            if (store.CompanyProfiles.FirstOrDefault(p => p.ProfileCode == code) is not { } profile) return Results.NotFound();
            if (store.Organizations.Any(o => o.ProfileCode == code)) return Results.Conflict();
            store.CompanyProfiles.Remove(profile);
            return Results.Ok(true);
        });
    }

    private static void Save(CompanyProfile profile, CompanyProfileDto dto)
    {
        profile.Titles = dto.CompanyProfileLocalizations.Where(l => !string.IsNullOrWhiteSpace(l.CompanyProfileText)).ToDictionary(l => l.LanguageCode, l => l.CompanyProfileText);
        profile.QuestionnaireCodes = dto.QuestionnaireCodes.Distinct().ToList();
    }
}
