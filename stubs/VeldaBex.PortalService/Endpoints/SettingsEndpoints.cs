// Stand-in for the portal's own back-end server (which cannot be had): what the staff keep for the
// portal: announcements and terms texts, e-mail templates with their keywords, integration settings.
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace VeldaBex.PortalService.Endpoints;

public static class SettingsEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        // The staff's list of announcements (the texts of the other sections have their own page).
        api.MapGet("/infonews", (Store store) =>
            store.InfoNews.Where(n => n.Section == (int)Section.Announcements).OrderByDescending(n => n.CreatedAt).ToList());

        // A new anchored announcement replaces the one anchored before it.
        api.MapPost("/infonews", (HttpContext ctx, Store store, InfoNewAdminDto infoNew) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            infoNew.Id = store.InfoNews.Select(n => n.Id).DefaultIfEmpty().Max() + 1;
            infoNew.Section = (int)(Enum.TryParse<TermType>(infoNew.Category, out _) ? Section.Terms : Section.Announcements);
            infoNew.CreatedAt = DateTime.UtcNow;
            infoNew.IsActive = true;
            Keep(store, infoNew, infoNew, new());
            if (infoNew.AnchoredHomePage) store.InfoNews.RemoveAll(n => n.AnchoredHomePage && n.Section == infoNew.Section);
            store.InfoNews.Add(infoNew);
            return Results.Ok(infoNew.Id);
        });

        api.MapPut("/infonews/{id:int}", (HttpContext ctx, Store store, int id, InfoNewAdminDto infoNew) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.InfoNews.FirstOrDefault(n => n.Id == id) is not { } stored) return Results.NotFound();
            stored.AnchoredHomePage = infoNew.AnchoredHomePage;
            stored.IsActive = infoNew.IsActive;
            stored.Category = infoNew.Category;
            stored.UpdatedAt = DateTime.UtcNow;
            Keep(store, stored, infoNew, stored.Localizations);
            return Results.NoContent();
        });

        api.MapDelete("/infonews/{id:int}", (HttpContext ctx, Store store, int id) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            return store.InfoNews.RemoveAll(n => n.Id == id) > 0 ? Results.NoContent() : Results.NotFound();
        });

        api.MapGet("/email-templates", (Store store, int? type) =>
            store.EmailTemplates.Where(t => type is null || t.TemplateType == type).OrderBy(t => t.TemplateType).ThenBy(t => t.LanguageId).ToList());

        api.MapGet("/email-templates/{type:int}/keywords", (Store store, int type) =>
            store.EmailKeywords.Where(k => k.TemplateType == type).Select(k => new EmailKeyWordDto { KeyWord = k.KeyWord, IsMandatory = k.IsMandatory }).ToList());

        api.MapGet("/email/languages", (Store store, string tenant) =>
            store.Customer(tenant) is null ? Results.NotFound() : Results.Ok(store.Languages));

        api.MapPost("/email-templates", (HttpContext ctx, Store store, EmailTemplateDto template) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.EmailTemplates.Any(t => t.TemplateType == template.TemplateType && t.LanguageId == template.LanguageId)) return Results.Conflict();
            if (store.Languages.FirstOrDefault(l => l.Id == template.LanguageId) is not { } language) return Results.BadRequest();
            template.LanguageCode = language.Code;
            store.EmailTemplates.Add(template);
            return Results.NoContent();
        });

        api.MapPut("/email-templates/{type:int}/{languageId:int}", (HttpContext ctx, Store store, int type, int languageId, EmailTemplateDto template) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.EmailTemplates.FirstOrDefault(t => t.TemplateType == type && t.LanguageId == languageId) is not { } stored) return Results.NotFound();
            stored.Subject = template.Subject;
            stored.Body = template.Body;
            stored.IsActive = template.IsActive;
            return Results.NoContent();
        });

        api.MapGet("/integration-settings", (Store store) => store.IntegrationSettings.OrderBy(s => s.Id).ToList());

        api.MapPut("/integration-settings/{id:int}", (HttpContext ctx, Store store, int id, IntegrationSettingDto setting) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.IntegrationSettings.FirstOrDefault(s => s.Id == id) is not { } stored) return Results.NotFound();
            stored.ActionUrl = setting.ActionUrl;
            stored.Enabled = setting.Enabled;
            return Results.NoContent();
        });
    }

    private static bool IsStaff(HttpContext ctx, Store store) => store.User(ctx.User.UserId()) is { IsSupplier: false };

    /// <summary>Takes the access level and texts of an announcement; it is public when its level is Public.</summary>
    private static void Keep(Store store, InfoNewAdminDto stored, InfoNewAdminDto infoNew, List<InfoNewAdminLocalizationDto> before)
    {
        stored.AccessLevel = infoNew.AccessLevel;
        stored.IsPublic = infoNew.AccessLevel == (int)AccessLevel.Public;
        stored.IsPrivate = !stored.IsPublic;
        stored.Localizations = infoNew.Localizations.Select(l => new InfoNewAdminLocalizationDto
        {
            Subject = l.Subject,
            Body = l.Body,
            Language = store.Language(l.Language.Code),
            CreatedAt = before.FirstOrDefault(b => b.Language.Code == l.Language.Code)?.CreatedAt ?? DateTime.UtcNow,
            UpdatedAt = stored.UpdatedAt,
        }).ToList();
    }
}
