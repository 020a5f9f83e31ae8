// Stand-in for the portal's own back-end server (which cannot be had): the supplier registries with
// their registered suppliers (register, status changes), the files of the qualification-system
// text, and the open tenders' search.
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace VeldaBex.PortalService.Endpoints;

public static class SupplierRegistryEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        // A supplier sees each registry with its own status in it.
        api.MapGet("/supplier-registries", (HttpContext ctx, Store store) =>
        {
            var caller = store.User(ctx.User.UserId());
            return store.SupplierRegistries.Select(r => new SupplierRegistryDto
            {
                SupplierRegistryCode = r.SupplierRegistryCode,
                ValidForMonths = r.ValidForMonths,
                SupplierRegistryLocalizations = r.SupplierRegistryLocalizations,
                Status = caller is { IsSupplier: true }
                    ? store.RegistryEntries.FirstOrDefault(e => e.SupplierRegistryCode == r.SupplierRegistryCode && e.OrganizationId == caller.OrganizationId)?.Status
                    : null,
            }).ToList();
        });

        api.MapGet("/supplier-registries/{code:guid}/suppliers", (HttpContext ctx, Store store, Guid code) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            return Results.Ok(store.RegistryEntries.Where(e => e.SupplierRegistryCode == code).OrderBy(e => e.Name).Select(Copy).ToList());
        });

        // Registering again keeps one entry per supplier: it starts over, waiting.
        api.MapPost("/supplier-registries/{code:guid}/suppliers", (HttpContext ctx, Store store, Guid code, RegisterSuppliersDto request) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.SupplierRegistries.All(r => r.SupplierRegistryCode != code)) return Results.NotFound();
            foreach (var organization in request.OrganizationIds.Select(store.Organization).Where(o => o is { IsSupplier: true }))
            {
                store.RegistryEntries.RemoveAll(e => e.SupplierRegistryCode == code && e.OrganizationId == organization.Id);
                store.RegistryEntries.Add(new RegistryEntry
                {
                    SupplierRegistryCode = code,
                    OrganizationId = organization.Id,
                    Name = string.IsNullOrEmpty(organization.TradingName) ? organization.Name : organization.TradingName,
                    RegistrationNumber = organization.RegistrationNumber,
                    Status = AnswerApprovalStatusType.Waiting.ToString(),
                    RegistrationStarted = request.RegistrationStarted,
                    RegistrationDueDate = request.RegistrationDueDate,
                });
            }
            return Results.NoContent();
        });

        api.MapPut("/supplier-registries/{code:guid}/suppliers/{id:int}/status", (HttpContext ctx, Store store, Guid code, int id, RegistryStatusUpdateDto update) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (!Enum.TryParse<AnswerApprovalStatusType>(update.Status, out _)) return Results.BadRequest("Unknown status.");
            if (store.RegistryEntries.FirstOrDefault(e => e.SupplierRegistryCode == code && e.OrganizationId == id) is not { } entry) return Results.NotFound();
            entry.Status = update.Status;
            entry.Reason = update.Reason ?? string.Empty;
            if (update.RegistrationStarted is not null) entry.RegistrationStarted = update.RegistrationStarted;
            if (update.RegistrationDueDate is not null) entry.RegistrationDueDate = update.RegistrationDueDate;
            return Results.NoContent();
        });

        api.MapGet("/supplier-registries/prepage/{infoId:int}/attachments", (Store store, int infoId) =>
            store.Attachments.OfType<PrePageAttachment>().Where(a => a.InfoId == infoId)
                .Select(a => new CustomersAttachmentDto { AttachmentId = a.Id, FileName = a.FileName, DateCreated = a.DateCreated }).ToList());

        api.MapPost("/supplier-registries/prepage/{infoId:int}/attachments", async (HttpContext ctx, Store store, int infoId) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.InfoNews.All(n => n.Id != infoId)) return Results.NotFound();
            var file = (await ctx.Request.ReadFormAsync()).Files.GetFile("file");
            if (file is null) return Results.BadRequest("A file is required.");
            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            lock (store.Attachments)
            {
                store.Attachments.Add(new PrePageAttachment
                {
                    Id = store.Attachments.Select(a => a.Id).DefaultIfEmpty().Max() + 1,
                    InfoId = infoId,
                    FileName = file.FileName,
                    ContentType = string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType,
                    Content = content.ToArray(),
                    IsPublic = true,
                    DateCreated = DateTime.UtcNow,
                });
            }
            return Results.NoContent();
        });

        api.MapDelete("/supplier-registries/prepage/attachments/{id:int}", (HttpContext ctx, Store store, int id) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            return store.Attachments.RemoveAll(a => a is PrePageAttachment && a.Id == id) > 0 ? Results.NoContent() : Results.NotFound();
        });

        // Open tenders (anyone may look): still open, matching the text (title or description), the date ranges and the CPV code.
        pub.MapPost("/tenders/open/search", (Store store, CompetitionSearchCriteria criteria) =>
        {
            var text = criteria.OrganizationName?.Trim();
            var cpv = criteria.CpvCode?.Trim();
            return store.Tenders.Where(t => t.CompetitionClosureDate >= DateTime.UtcNow.Date
                    && (string.IsNullOrEmpty(text) || t.CompetitionTitle.Contains(text, StringComparison.OrdinalIgnoreCase) || t.Description.Contains(text, StringComparison.OrdinalIgnoreCase))
                    && (criteria.FromPublishDate is null || t.CompetitionSubmissionDate >= criteria.FromPublishDate.Value.Date)
                    && (criteria.ToPublishDate is null || t.CompetitionSubmissionDate <= criteria.ToPublishDate.Value.Date)
                    && (criteria.FromClosureDate is null || t.CompetitionClosureDate >= criteria.FromClosureDate.Value.Date)
                    && (criteria.ToClosureDate is null || t.CompetitionClosureDate <= criteria.ToClosureDate.Value.Date)
                    && (string.IsNullOrEmpty(cpv) || t.CpvCodes.Any(c => c.StartsWith(cpv, StringComparison.OrdinalIgnoreCase))))
                .OrderBy(t => t.CompetitionClosureDate).ToList();
        });
    }

    private static RegisteredSupplierDto Copy(RegistryEntry e) => new()
    {
        OrganizationId = e.OrganizationId, Name = e.Name, RegistrationNumber = e.RegistrationNumber, Status = e.Status,
        Reason = e.Reason, RegistrationStarted = e.RegistrationStarted, RegistrationDueDate = e.RegistrationDueDate,
    };

    private static bool IsStaff(HttpContext ctx, Store store) => store.User(ctx.User.UserId()) is { IsSupplier: false };
}
