/*
 * Checks the public landing page (the Login component) and the NoLayout frame against the seeded
 * store data. The tests cover the welcome title, the anchored announcement card, the two
 * navigation buttons, and the customer branding that NoLayout takes from its view model.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.Card;
using VeldaBex.Portal.Pages;
using VeldaBex.Portal.Shared;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class LandingPageTests : PortalTestContext
{
    [Fact]
    public void Shows_the_anchored_title_and_the_newest_announcement_with_the_30_day_count()
    {
        // The page loads its announcements asynchronously, so every check waits for the rendered
        // markup first.
        var page = Render<Login>();

        page.WaitForAssertion(() => Assert.Contains("Welcome to the VeldaBex supplier portal", page.Markup));
        var card = page.FindComponent<CardInfoNewsLogin>();
        // The card counts two seeded announcements but lists only one of them, the newest.
        Assert.Equal(2, card.Instance.AnnoucementCount);
        Assert.Single(card.Instance.OrgNews);
        Assert.Contains("New packaging suppliers registry", card.Markup);
    }

    [Fact]
    public void The_buttons_lead_to_registration_and_to_sign_in()
    {
        // Registers bUnit's test authorization services, which this render needs.
        AddAuthorization();
        var navigation = Services.GetRequiredService<NavigationManager>();
        var page = Render<Login>();
        page.WaitForAssertion(() => page.FindComponent<NewBackAndCancelButton>());

        page.FindComponent<NewBackAndCancelButton>().Find("button").Click();
        page.WaitForAssertion(() => Assert.Equal("http://localhost/registration", navigation.Uri));

        page.FindComponent<PrimaryButton>().Find("button").Click();
        page.WaitForAssertion(() => Assert.Equal("http://localhost/authentication/login", navigation.Uri));
    }

    [Fact]
    public void Without_an_anchored_announcement_leaves_the_spinner_and_shows_no_card()
    {
        // Drops every announcement flagged for the home page before rendering.
        Store.InfoNews.RemoveAll(n => n.AnchoredHomePage);

        var page = Render<Login>();

        // Waiting for "Sign in" shows that the page finished loading. After that, neither the card
        // nor the loading spinner may remain.
        page.WaitForAssertion(() => Assert.Contains("Sign in", page.Markup));
        Assert.Empty(page.FindComponents<CardInfoNewsLogin>());
        Assert.Empty(page.FindComponents<Components.LoadingSpinner.LoadingSpinner>());
    }

    [Fact]
    public void The_frame_takes_the_customers_colours_logo_and_banner()
    {
        // NoLayout is rendered with a plain text body, to check that the body is placed inside the
        // branded frame.
        var layout = Render<NoLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "page"))));

        layout.WaitForAssertion(() => Assert.Contains("page", layout.Markup));
        Assert.Contains("--mud-palette-primary: #1f4e79", layout.Markup);
        // Both images arrive as inline SVG data URIs, so no network fetch is involved.
        Assert.StartsWith("data:image/svg+xml;base64,", layout.Instance.NoLayoutViewModel.ImageSrc);
        Assert.StartsWith("data:image/svg+xml;base64,", layout.Instance.NoLayoutViewModel.LogoImage);
    }
}
