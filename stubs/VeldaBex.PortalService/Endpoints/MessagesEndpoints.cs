// Stand-in for the portal's own back-end server (which cannot be had): messages between
// organisations: inbox and outbox, read state, sending with attachments, deleting per side, and the
// organisations they go to.
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class MessagesEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        // The organisations a message names or may go to.
        api.MapGet("/organizations/{id:int}", (Store store, int id) =>
            store.Organization(id) is { } organization ? Results.Ok(View(organization)) : Results.NotFound());

        api.MapGet("/organizations/names", (Store store, bool suppliers) =>
            store.Organizations.Where(o => o.IsSupplier == suppliers).OrderBy(o => o.Name).Select(View).ToList());

        api.MapGet("/messages/parties/{partyId:int}/incoming", (HttpContext ctx, Store store, int partyId) =>
            store.Mailbox(ctx.User.UserId(), partyId) is int mailbox
                ? Results.Ok(store.Messages.Where(m => m.RecipientsIds.Contains(mailbox) && !m.DeletedByPartyIds.Contains(mailbox))
                    .Select(m => store.Header(m, mailbox)).ToList())
                : Results.Forbid());

        api.MapGet("/messages/parties/{partyId:int}/outgoing", (HttpContext ctx, Store store, int partyId) =>
            store.Mailbox(ctx.User.UserId(), partyId) is int mailbox
                ? Results.Ok(store.Messages.Where(m => m.SenderPartyId == mailbox && !m.DeletedBySender)
                    .Select(m => store.Header(m, mailbox)).ToList())
                : Results.Forbid());

        api.MapPost("/messages/{code:guid}/read", (HttpContext ctx, Store store, Guid code, int partyId) =>
        {
            if (store.Mailbox(ctx.User.UserId(), partyId) is not int mailbox) return Results.Forbid();
            var message = store.Messages.FirstOrDefault(m => m.MessageCode == code && m.RecipientsIds.Contains(mailbox));
            if (message is null) return Results.NotFound();
            if (!message.ReadByPartyIds.Contains(mailbox)) message.ReadByPartyIds.Add(mailbox);
            return Results.NoContent();
        });

        api.MapGet("/messages/{code:guid}/attachments", (HttpContext ctx, Store store, Guid code) =>
            Readable(ctx, store, code)
                ? Results.Ok(store.MessageAttachments.Where(a => a.MessageCode == code)
                    .Select(a => new MessagesAttachmentDto { MessageAttachmentId = a.Id, FileName = a.FileName }).ToList())
                : Results.NotFound());

        api.MapGet("/messages/attachments/{id:int}", (HttpContext ctx, Store store, int id) =>
            store.MessageAttachments.FirstOrDefault(a => a.Id == id) is { } file && Readable(ctx, store, file.MessageCode)
                ? Results.File(file.Content, file.ContentType, file.FileName)
                : Results.NotFound());

        // The sender is the caller's organisation, whatever SenderPartyId says.
        api.MapPost("/messages", (HttpContext ctx, Store store, MessageHeaderDto dto) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller is null) return Results.Forbid();
            var message = new Message
            {
                MessageCode = Guid.NewGuid(),
                ParentMessageCode = dto.ParentMessageCode,
                SenderPartyId = caller.OrganizationId,
                RecipientsIds = dto.RecipientsIds.Distinct().ToList(),
                Subject = dto.Subject,
                MessageBody = dto.MessageBody ?? string.Empty,
                DateCreated = DateTime.UtcNow,
            };
            foreach (var entry in dto.Attachments)
            {
                // "name|content type|base64"; the name itself may hold '|'.
                var parts = entry.Split('|');
                store.MessageAttachments.Add(new MessageAttachment
                {
                    Id = store.MessageAttachments.Count == 0 ? 1 : store.MessageAttachments.Max(a => a.Id) + 1,
                    MessageCode = message.MessageCode,
                    FileName = string.Join('|', parts[..^2]),
                    ContentType = string.IsNullOrEmpty(parts[^2]) ? "application/octet-stream" : parts[^2],
                    Content = Convert.FromBase64String(parts[^1]),
                });
            }
            store.Messages.Add(message);
            return Results.Created($"/api/messages/{message.MessageCode}", store.Header(message, caller.OrganizationId));
        });

        api.MapDelete("/messages/{code:guid}", (HttpContext ctx, Store store, Guid code, int partyId, bool asRecipient) =>
        {
            if (store.Mailbox(ctx.User.UserId(), partyId) is not int mailbox) return Results.Forbid();
            var message = store.Messages.FirstOrDefault(m => m.MessageCode == code && (asRecipient ? m.RecipientsIds.Contains(mailbox) : m.SenderPartyId == mailbox));
            if (message is null) return Results.NotFound();
            if (asRecipient) message.DeletedByPartyIds.Add(mailbox);
            else message.DeletedBySender = true;
            return Results.NoContent();
        });
    }

    private static ViewOrganizationDto View(Organization organization) => new()
    {
        Id = organization.Id,
        Name = organization.Name,
        RegistrationNumber = organization.RegistrationNumber,
        Description = organization.Description,
    };

    /// <summary>Staff read every message; a supplier only those its organisation sent or received.</summary>
    private static bool Readable(HttpContext ctx, Store store, Guid code)
    {
        var caller = store.User(ctx.User.UserId());
        var message = store.Messages.FirstOrDefault(m => m.MessageCode == code);
        return caller is not null && message is not null
            && (!caller.IsSupplier || message.SenderPartyId == caller.OrganizationId || message.RecipientsIds.Contains(caller.OrganizationId));
    }
}
