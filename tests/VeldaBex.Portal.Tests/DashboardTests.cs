/*
 * Checks the home page and the layout for staff and for suppliers. It covers the admin counts, a
 * supplier's open questionnaires or else the news, the pending-user and unread-message counts of
 * LayoutViewModel, launching an application with its one-time terms, the supplier's attachments
 * menu, and the access and sign-in redirects. Pages render as the Body of MainLayout, and each
 * test signs a user in first so the layout picks that user's menu and dashboard. The last tests
 * work below the pages: CustomAuthorizationMessageHandler is given a TokenProvider and the test
 * back end's handler, to show that the signed-in user's token reaches the API.
 */
using Application.Services.Common;
using Application.ViewModels.LayoutViewModel;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Customer;
using SDK.Interfaces.Messages;
using SDK.Interfaces.User;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.Card;
using VeldaBex.Portal.Components.Company;
using VeldaBex.Portal.Components.NavigationMenu;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class DashboardTests : PortalTestContext
{
    /// <summary>
    /// Renders Pages.Index, the dashboard, as the layout's Body.
    /// </summary>
    private IRenderedComponent<MainLayout> RenderDashboard() =>
        Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => { b.OpenComponent<Pages.Index>(0); b.CloseComponent(); })));

    [Fact]
    public void Staff_see_the_staff_menu_and_the_supplier_and_user_counts()
    {
        SignIn(1, "Anna Papadopoulou");

        var layout = RenderDashboard();

        layout.WaitForAssertion(() =>
        {
            var model = layout.FindComponent<AdminDashboardComponent>().Instance.HomepageViewModel;
            // The counts are read from the admin dashboard's view model once its load has
            // finished.
            Assert.Equal(3, model.AllSupplierCount);
            Assert.Equal(2, model.Last30DaysSuppliers);
            Assert.Equal(2, model.Last30DaysUsers);
        });
        // Staff get NavigationMenu and no supplier dashboard.
        Assert.Single(layout.FindComponents<NavigationMenu>());
        Assert.Empty(layout.FindComponents<SupplierDashboardComponent>());
    }

    [Fact]
    public void Suppliers_see_their_open_questionnaires_or_else_the_announcements()
    {
        SignIn(2, "Nikos Georgiou");

        var layout = RenderDashboard();

        // A questionnaire title in the markup shows that the supplier's open tasks have loaded.
        layout.WaitForAssertion(() => Assert.Contains("Quality and environmental certifications", layout.Markup));
        Assert.Single(layout.FindComponents<SupplierNavigationMenu>());
        // The second questionnaire waits for the first, so only the first can be begun.
        Assert.Single(layout.FindAll(".mud-alert button"));
        // While questionnaires are open, no news card is shown.
        Assert.Empty(layout.FindComponents<CardInfoNews>());

        // With no company profiles, the supplier has no questionnaires, so a fresh render shows
        // the announcements card instead.
        Store.CompanyProfiles.Clear();
        var withoutTasks = RenderDashboard();
        withoutTasks.WaitForAssertion(() => Assert.Contains("New packaging suppliers registry", withoutTasks.FindComponent<CardInfoNews>().Markup));
    }

    [Fact]
    public async Task Pending_users_are_counted_for_administrators_within_their_reach()
    {
        // Adds a pending user of organisation 3. It lies outside the reach of a supplier
        // administrator of organisation 2, so it raises only the staff count, to 2.
        Store.Users.Add(new StoredUser { Id = 9, OrganizationId = 3, IsSupplier = true, Status = "Pending" });
        // Layout builds a new LayoutViewModel each time, so InitializeLayout reads the current
        // sign-in afresh.
        LayoutViewModel Layout() => new(Services.GetRequiredService<ApiOptions>(), Services.GetRequiredService<IAttachmentService>(),
            Services.GetRequiredService<ICustomerService>(), Services.GetRequiredService<IUserService>(), Services.GetRequiredService<IMessagesService>());

        SignIn(2, "Nikos Georgiou");
        var supplier = Layout();
        await supplier.InitializeLayout();
        Assert.Equal(1, supplier.PendingUserCount);
        Assert.Equal(1, supplier.UnreadMessages);

        // Without profile admin rights, the supplier user sees no pending users.
        Store.User(2).IsProfileAdmin = false;
        var notAdmin = Layout();
        await notAdmin.InitializeLayout();
        Assert.Equal(0, notAdmin.PendingUserCount);

        SignIn(1, "Anna Papadopoulou");
        var staff = Layout();
        await staff.InitializeLayout();
        Assert.Equal(2, staff.PendingUserCount);
    }

    [Fact]
    public void Opening_an_application_shows_its_terms_once_and_keeps_the_consent()
    {
        // Marks the first application as paid by organisation 1 so that its card shows for the
        // signed-in staff member.
        Store.Applications[0].PaidByOrganizationIds.Add(1);
        SignIn(1, "Anna Papadopoulou");
        var navigation = Services.GetRequiredService<NavigationManager>();

        var layout = RenderDashboard();
        layout.WaitForAssertion(() => layout.FindComponent<CardApplicationsNew>().Find("button").Click());
        layout.WaitForAssertion(() => Assert.Contains("The application opens in another VeldaBex service", layout.Markup));
        // The consent checkbox is ticked before continuing, which stores the consent on the user.
        layout.FindComponent<OpenApplicationComponent>().FindComponent<MudCheckBox<bool>>().Find("input").Change(true);
        layout.FindComponent<OpenApplicationComponent>().FindComponent<PrimaryButton>().Find("button").Click();

        layout.WaitForAssertion(() => Assert.Equal("https://auction.veldabex.example/?xtarget=veldabex", navigation.Uri));
        Assert.Contains("ShowOpenApplictionPopup", Store.User(1).Consents);

        // Navigates away and renders again. The second click opens the application straight away
        // and shows no terms dialog.
        navigation.NavigateTo("http://localhost/dashboard");
        var again = RenderDashboard();
        again.WaitForAssertion(() => again.FindComponent<CardApplicationsNew>().Find("button").Click());
        again.WaitForAssertion(() => Assert.Equal("https://auction.veldabex.example/?xtarget=veldabex", navigation.Uri));
        Assert.Empty(again.FindComponents<OpenApplicationComponent>());
    }

    [Fact]
    public void An_application_without_a_name_in_the_current_language_shows_its_description()
    {
        var application = Store.Applications[1];
        application.PaidByOrganizationIds.Add(1);
        // Removes the "en" name and description of the second application, leaving it with other
        // languages only.
        application.Application.LocalizedNames.Remove("en");
        application.Application.LocalizedDescriptions.Remove("en");
        SignIn(1, "Anna Papadopoulou");

        var layout = RenderDashboard();

        // Two matches across the title and text classes mean that both lines of the card show the
        // same text.
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindComponent<CardApplicationsNew>().FindAll(".cardText1, .cardText2").Count(t => t.TextContent == "Supplier Performance")));
    }

    [Fact]
    public void The_suppliers_attachments_menu_opens_on_a_click()
    {
        SignIn(2, "Nikos Georgiou");

        var layout = RenderDashboard();
        // The attachments menu is the button inside .mainMenuSelect. Its popover lists two links
        // once it is open.
        layout.WaitForAssertion(() => layout.FindComponent<SupplierNavigationMenu>().Find(".mainMenuSelect button").Click());

        layout.WaitForAssertion(() => Assert.Equal(new[] { "/attachment", "/expirationattachments" }, layout.FindAll(".mud-popover-open a").Select(a => a.GetAttribute("href"))));
    }

    [Fact]
    public void Signed_in_users_without_access_see_the_access_denied_heading_and_stay()
    {
        SignIn(1, "Anna Papadopoulou");

        // For a signed-in user, RedirectToLogin renders a denial heading instead of navigating.
        var denied = Render<Pages.Features.RedirectToLogin>();

        denied.WaitForAssertion(() => Assert.Equal("You do not have permission to view this page.", denied.Find("h1").TextContent));
        Assert.DoesNotContain("authentication/LogIn", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public async Task The_authorization_handler_sends_the_users_token_to_the_api()
    {
        SignIn(2, "Nikos Georgiou");
        // The handler reads the API base address from configuration, so an in-memory collection
        // supplies the test client's address.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["ApiOptions:BaseAddress"] = Api.BaseAddress!.ToString() }).Build();
        // The token comes from the test client's Authorization header and is handed back by
        // TokenProvider. InnerHandler sends the requests to the test server.
        var handler = new CustomAuthorizationMessageHandler(new TokenProvider(Api.DefaultRequestHeaders.Authorization!.Parameter), Services.GetRequiredService<NavigationManager>(), configuration)
        {
            InnerHandler = Backend.Server.CreateHandler(),
        };

        var unread = await new HttpClient(handler) { BaseAddress = Api.BaseAddress }.GetStringAsync("api/messages/unread/count");

        // "1" matches the unread count LayoutViewModel reports for the same supplier, so the
        // request ran as that user.
        Assert.Equal("1", unread);
    }

    /// <summary>Hands out the signed-in user's token, as the WebAssembly authentication would.</summary>
    private sealed class TokenProvider(string token) : IAccessTokenProvider
    {
        /// <summary>
        /// The parameterless overload passes default options. Both overloads always succeed with
        /// the given token, which expires an hour after the call.
        /// </summary>
        public ValueTask<AccessTokenResult> RequestAccessToken() => RequestAccessToken(new AccessTokenRequestOptions());

        public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) =>
            new(new AccessTokenResult(AccessTokenResultStatus.Success, new AccessToken { Value = token, Expires = DateTimeOffset.Now.AddHours(1) }, null, null));
    }

    [Fact]
    public void Signed_out_visitors_are_sent_to_sign_in()
    {
        // AddAuthorization with no sign-in leaves the visitor unauthenticated.
        AddAuthorization();

        RenderDashboard();

        // The redirect happens during the first render, so the URI is checked at once, with no
        // wait.
        Assert.Contains("authentication/LogIn", Services.GetRequiredService<NavigationManager>().Uri);
    }
}
