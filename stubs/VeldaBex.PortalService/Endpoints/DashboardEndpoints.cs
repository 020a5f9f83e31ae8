// Stand-in for the portal's own back-end server (which cannot be had): what the dashboard and the
// menu count and list: suppliers, unread messages, paid applications and questionnaire tasks.
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class DashboardEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        api.MapGet("/organizations/suppliers/count", (Store store, int? createdWithinDays) =>
            store.Organizations.Count(o => o.IsSupplier && (createdWithinDays is null || o.CreatedAt >= DateTime.UtcNow.AddDays(-createdWithinDays.Value))));

        api.MapGet("/messages/unread/count", (HttpContext ctx, Store store) =>
        {
            var party = store.User(ctx.User.UserId())?.OrganizationId ?? 0;
            return store.Messages.Count(m => m.RecipientsIds.Contains(party) && !m.ReadByPartyIds.Contains(party));
        });

        // Billing stand-in: only what an organisation has paid for, which is nothing unless a test sets it.
        api.MapGet("/billing/applications", (HttpContext ctx, Store store) =>
        {
            var party = store.User(ctx.User.UserId())?.OrganizationId ?? 0;
            return store.Applications.Where(a => a.PaidByOrganizationIds.Contains(party)).Select(a => a.Application).ToList();
        });

        api.MapGet("/organizations/{id:int}/requirements", (HttpContext ctx, Store store, int id, string languageCode) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller is null || (caller.IsSupplier && caller.OrganizationId != id)) return Results.Forbid();
            var profile = store.CompanyProfiles.FirstOrDefault(p => p.ProfileCode == store.Organization(id)?.ProfileCode);
            var requirements = new List<OrganizationsRequirementDto>();
            foreach (var questionnaire in store.Questionnaires.Where(q => profile?.QuestionnaireCodes.Contains(q.QuestionnaireCode) == true))
            {
                var title = questionnaire.Titles.GetValueOrDefault(languageCode) ?? questionnaire.Titles.Values.First();
                var reply = store.Replies.LastOrDefault(r => r.OrganizationId == id && r.QuestionnaireCode == questionnaire.QuestionnaireCode && !r.IsTemporarySaved);
                requirements.Add(new OrganizationsRequirementDto
                {
                    QuestionnaireCode = questionnaire.QuestionnaireCode,
                    PrerequisiteQuestionnaireCode = questionnaire.PrerequisiteQuestionnaireCode,
                    IsCompleted = reply is not null,
                    ApprovalStatus = reply?.Status switch { "Approved" => 1, "Rejected" => -1, null => null, _ => 0 },
                    RequirementText = title,
                    SelectedQuestionnaireTitle = title,
                    QuestionsRejectedText = reply?.RejectedQuestions,
                    // Empty when the reply was given in another language than the one asked for.
                    RejectedReplyLanguageCode = reply?.LanguageCode == languageCode ? languageCode : string.Empty,
                });
            }
            return Results.Ok(requirements);
        });
    }
}
