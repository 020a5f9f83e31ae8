// Stand-in for the portal's own back-end server (which cannot be had): the document folders and the
// suppliers' files in them (upload, download, delete, the expiring search), the suppliers' contact
// e-mails and the notice about expiring documents.
using System.Text;
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class AttachmentEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        // Staff see every folder; suppliers those not kept for internal use, unless they may download from them.
        api.MapGet("/attachment-categories", (HttpContext ctx, Store store) =>
        {
            var caller = store.User(ctx.User.UserId());
            return store.AttachmentCategories.Where(c => Visible(c, caller)).Select(c => WithCount(store, c)).ToList();
        });

        api.MapGet("/attachment-categories/{code:guid}", (HttpContext ctx, Store store, Guid code) =>
            Category(store, code) is { } category && Visible(category, store.User(ctx.User.UserId()))
                ? Results.Ok(WithCount(store, category)) : Results.NotFound());

        api.MapPost("/attachment-categories", (HttpContext ctx, Store store, AttachmentCategoryDTO category) =>
        {
            if (!IsStaff(store, ctx)) return Results.Forbid();
            category.AttachmentCategoryCode = Guid.NewGuid();
            category.OrganizationsWithAttachemntsInThisCategoryCount = 0;
            store.AttachmentCategories.Add(category);
            return Results.Ok(category);
        });

        api.MapPut("/attachment-categories/{code:guid}", (HttpContext ctx, Store store, Guid code, AttachmentCategoryDTO category) =>
        {
            if (!IsStaff(store, ctx)) return Results.Forbid();
            var index = store.AttachmentCategories.FindIndex(c => c.AttachmentCategoryCode == code);
            if (index < 0) return Results.NotFound();
            category.AttachmentCategoryCode = code;
            store.AttachmentCategories[index] = category;
            return Results.NoContent();
        });

        // A folder goes with all its files.
        api.MapDelete("/attachment-categories/{code:guid}", (HttpContext ctx, Store store, Guid code) =>
        {
            if (!IsStaff(store, ctx)) return Results.Forbid();
            if (store.AttachmentCategories.RemoveAll(c => c.AttachmentCategoryCode == code) == 0) return Results.NotFound();
            store.Attachments.RemoveAll(a => a is CustomerAttachment f && f.AttachmentCategoryCode == code);
            return Results.NoContent();
        });

        api.MapGet("/attachment-categories/{code:guid}/organizations", (HttpContext ctx, Store store, Guid code) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (Category(store, code) is not { } category || !Visible(category, caller)) return Results.NotFound();
            var files = store.CustomerAttachments.Where(f => f.AttachmentCategoryCode == code && (!caller.IsSupplier || f.OrganizationId == caller.OrganizationId));
            return Results.Ok(Grouped(store, files));
        });

        api.MapGet("/organizations/{id:int}/attachment-counts", (HttpContext ctx, Store store, int id) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller.IsSupplier && caller.OrganizationId != id) return Results.Forbid();
            return Results.Ok(store.CustomerAttachments.Where(f => f.OrganizationId == id)
                .GroupBy(f => f.AttachmentCategoryCode)
                .Select(g => new CategoryFileCountDto { CategoryCode = g.Key.ToString(), FileCount = g.Count() })
                .ToList());
        });

        // Form fields: file, and expirationDate (yyyy-MM-dd), which a folder that needs expiry requires.
        api.MapPost("/attachment-categories/{code:guid}/organizations/{id:int}/attachments", async (HttpContext ctx, Store store, Guid code, int id) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (Category(store, code) is not { } category || !Visible(category, caller) || store.Organization(id) is null) return Results.NotFound();
            if (caller.IsSupplier && caller.OrganizationId != id) return Results.Forbid();
            var form = await ctx.Request.ReadFormAsync();
            var file = form.Files.GetFile("file");
            if (file is null) return Results.BadRequest("A file is required.");
            DateTime? expirationDate = DateTime.TryParse(form["expirationDate"], System.Globalization.CultureInfo.InvariantCulture, out var date) ? date.Date : null;
            if (category.NeedsExpiration && expirationDate is null) return Results.BadRequest("This category needs an expiration date.");
            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            var stored = store.AddAttachment(new CustomerAttachment
            {
                FileName = file.FileName,
                ContentType = string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType,
                Content = content.ToArray(),
                OrganizationId = id,
                AttachmentCategoryCode = code,
                DateCreated = DateTime.UtcNow,
                ExpirationDate = expirationDate,
            });
            return Results.Ok(stored.Id);
        });

        api.MapGet("/attachments/{id:int}/file", (HttpContext ctx, Store store, int id) =>
        {
            var file = store.Attachments.FirstOrDefault(a => a.Id == id);
            if (file is null || !MayReach(store, ctx, file)) return Results.NotFound();
            return Results.File(file.Content, file.ContentType, file.FileName);
        });

        api.MapDelete("/attachments/{id:int}", (HttpContext ctx, Store store, int id) =>
        {
            var file = store.CustomerAttachments.FirstOrDefault(a => a.Id == id);
            if (file is null || !MayReach(store, ctx, file)) return Results.NotFound();
            store.Attachments.Remove(file);
            return Results.NoContent();
        });

        // Files whose expiry date falls in the range (both days included), grouped per organisation.
        api.MapGet("/attachments/expiring", (HttpContext ctx, Store store, DateTime fromDate, DateTime toDate) =>
        {
            var caller = store.User(ctx.User.UserId());
            var files = store.CustomerAttachments.Where(f => f.ExpirationDate >= fromDate.Date && f.ExpirationDate <= toDate.Date
                && (!caller.IsSupplier || f.OrganizationId == caller.OrganizationId)
                && Category(store, f.AttachmentCategoryCode) is { } category && Visible(category, caller));
            return Grouped(store, files);
        });

        // The suppliers staff may upload files for.
        api.MapGet("/organizations/suppliers", (HttpContext ctx, Store store) => !IsStaff(store, ctx) ? Results.Forbid() : Results.Ok(
            store.Organizations.Where(o => o.IsSupplier).OrderBy(o => o.Name)
                .Select(o => new ViewOrganizationDto { Id = o.Id, Name = o.Name, RegistrationNumber = o.RegistrationNumber, Description = o.Description }).ToList()));

        api.MapGet("/organizations/{id:int}/contact-emails", (HttpContext ctx, Store store, int id) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller.IsSupplier && caller.OrganizationId != id) return Results.Forbid();
            var emails = store.Organization(id)?.Rfxs ?? new();
            return emails.Count == 0 ? Results.NoContent() : Results.Json(string.Join(",", emails));
        });

        // Staff tell a supplier's contacts which of its documents expire in the range; each e-mail is kept and written to the console.
        api.MapPost("/organizations/{id:int}/expiring-attachments/notification", (HttpContext ctx, Store store, int id, DateTime fromDate, DateTime toDate) =>
        {
            if (!IsStaff(store, ctx)) return Results.Forbid();
            var organization = store.Organization(id);
            if (organization is null || organization.Rfxs.Count == 0) return Results.NotFound();
            var files = store.CustomerAttachments.Where(f => f.OrganizationId == id && f.ExpirationDate >= fromDate.Date && f.ExpirationDate <= toDate.Date)
                .OrderBy(f => f.ExpirationDate).ToList();
            var body = new StringBuilder($"Dear {store.TradingName(id)},\n\nThe following documents expire between {fromDate:yyyy-MM-dd} and {toDate:yyyy-MM-dd}:\n");
            foreach (var file in files)
                body.Append($"- {file.FileName} ({CategoryName(store, file.AttachmentCategoryCode)}): {file.ExpirationDate:yyyy-MM-dd}\n");
            body.Append("\nPlease upload renewed documents on the supplier portal.\n");
            foreach (var to in organization.Rfxs)
                store.SendEmail(to, "Documents about to expire", body.ToString());
            return Results.NoContent();
        });
    }

    private static AttachmentCategoryDTO Category(Store store, Guid code) => store.AttachmentCategories.FirstOrDefault(c => c.AttachmentCategoryCode == code);

    private static bool IsStaff(Store store, HttpContext ctx) => store.User(ctx.User.UserId()) is { IsSupplier: false };

    private static bool Visible(AttachmentCategoryDTO category, StoredUser caller)
        => caller is not null && (!caller.IsSupplier || !category.InternalUseOnly || category.SupplierCanDownload == true);

    /// <summary>Staff reach every file, suppliers the public ones and their own organisation's.</summary>
    private static bool MayReach(Store store, HttpContext ctx, Attachment file)
    {
        var caller = store.User(ctx.User.UserId());
        if (caller is null) return false;
        return !caller.IsSupplier || file.IsPublic || (file is CustomerAttachment own && own.OrganizationId == caller.OrganizationId);
    }

    private static AttachmentCategoryDTO WithCount(Store store, AttachmentCategoryDTO category) => new()
    {
        AttachmentCategoryCode = category.AttachmentCategoryCode,
        Localizations = category.Localizations,
        InternalUseOnly = category.InternalUseOnly,
        SupplierCanDownload = category.SupplierCanDownload,
        NeedsExpiration = category.NeedsExpiration,
        OrganizationsWithAttachemntsInThisCategoryCount = store.CustomerAttachments
            .Where(f => f.AttachmentCategoryCode == category.AttachmentCategoryCode).Select(f => f.OrganizationId).Distinct().Count(),
    };

    private static string CategoryName(Store store, Guid code)
        => Category(store, code)?.Localizations.FirstOrDefault(l => l.LanguageCode == "en")?.Description ?? string.Empty;

    private static List<AttachmentOrganizationDto> Grouped(Store store, IEnumerable<CustomerAttachment> files)
        => files.GroupBy(f => f.OrganizationId)
            .Select(g => new AttachmentOrganizationDto
            {
                PartyId = g.Key,
                TradingName = store.TradingName(g.Key),
                customersAttachmentDtos = g.OrderBy(f => f.ExpirationDate).Select(f => new CustomersAttachmentDto
                {
                    AttachmentId = f.Id,
                    FileName = f.FileName,
                    DateCreated = f.DateCreated,
                    ExpirationDate = f.ExpirationDate ?? default,
                    AttachmentCategoryCode = f.AttachmentCategoryCode,
                }).ToList(),
            })
            .OrderBy(o => o.TradingName)
            .ToList();
}
