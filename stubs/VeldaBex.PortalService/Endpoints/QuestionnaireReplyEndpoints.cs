// Stand-in for the portal's own back-end server (which cannot be had): the current status of one
// questionnaire reply, as the company page's list of replies re-reads it after an approval.
using VeldaBex.PortalService.Auth;

namespace VeldaBex.PortalService.Endpoints;

public static class QuestionnaireReplyEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        api.MapGet("/questionnaire-replies/{replyCode:guid}/status", (HttpContext ctx, Store store, Guid replyCode) =>
        {
            if (store.User(ctx.User.UserId()) is not { IsSupplier: false }) return Results.Forbid();
            var reply = store.Replies.FirstOrDefault(r => r.ReplyCode == replyCode);
            return reply is null ? Results.NotFound() : Results.Ok(reply.Status);
        });
    }
}
