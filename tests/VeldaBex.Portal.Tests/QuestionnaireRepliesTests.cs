/*
 * Renders the questionnaire replies panel for one organisation as signed-in staff. It checks that
 * each reply's header shows its questionnaire title and a status coloured by its approval outcome.
 */
using AngleSharp.Dom;
using Bunit;
using VeldaBex.Portal.Components.Questionnaires;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class QuestionnaireRepliesTests : PortalTestContext
{
    [Fact]
    public void Staff_see_a_companys_questionnaire_replies_with_their_status()
    {
        SignIn(1, "Anna Papadopoulou");

        // Organisation 3 has two seeded replies, one approved and one rejected.
        var replies = Render<QuestionnaireRepliesComponent>(p => p.Add(c => c.SelectedOrganizationId, 3));

        // Only this company's replies, each titled, with its status in green when approved and red when rejected.
        replies.WaitForAssertion(() => Assert.Equal(
            new[] { ("General company information", "Approved", "mud-success-text"), ("Quality and environmental certifications", "Rejected", "mud-error-text") },
            replies.FindAll(".mud-expand-panel-header").Select(Row).OrderBy(r => r.Item1)));
    }

    /// <summary>
    /// Reads a header as (title, status text, colour class). A header without an h5 or without
    /// either status class throws a NullReferenceException and fails the test.
    /// </summary>
    private static (string, string, string) Row(IElement header)
    {
        var status = header.QuerySelector(".mud-success-text, .mud-error-text")!;
        return (header.QuerySelector("h5")!.TextContent, status.TextContent, status.ClassList.Contains("mud-success-text") ? "mud-success-text" : "mud-error-text");
    }
}
