/*
 * Drives the invitation sign-up page end to end against the in-memory store that PortalTestContext
 * provides. Each test renders the Invitation component for a reference code and then steps through
 * its stages: a consent screen, the SummarizeInvitation form, and finally the Sign up button.
 * AcceptAndFill brings the form to the state a successful sign-up needs. The tests then read the
 * store to check what registration wrote, or that an invalid form wrote nothing.
 */
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using VeldaBex.Portal.Pages.Registration.Registration_Components.Invitation;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class InvitationTests : PortalTestContext
{
    /// <summary>
    /// Reference code of the invitation seeded in the store. Tests pass it to the component and
    /// read its IsRegistered flag back through Store.InvitedOrganization.
    /// </summary>
    private const string Code = "7d3f9a2c-5b1e-4c8a-9f60-2e4b8d1c0a37";

    /// <summary>
    /// Registers the AutoMapper profiles found in the portal's App assembly, so components and
    /// services that take a mapper can be built by the test container.
    /// </summary>
    public InvitationTests() => Services.AddAutoMapper(typeof(App).Assembly);

    /// <summary>
    /// Renders a MudPopoverProvider beside the page, because MudBlazor selects and menus open their
    /// lists through a popover provider. The numbers passed to the builder are render-tree sequence
    /// numbers, not values.
    /// </summary>
    private IRenderedComponent<ContainerFragment> RenderInvitation(string referenceCode) => Render(b =>
    {
        b.OpenComponent<MudPopoverProvider>(0); b.CloseComponent();
        b.OpenComponent<Invitation>(1); b.AddAttribute(2, "ReferenceCode", referenceCode); b.CloseComponent();
    });

    /// <summary>Accepts the consent, adds a contact e-mail and picks the company profile in the summary.</summary>
    private static async Task<SummarizeInvitation> AcceptAndFill(IRenderedComponent<ContainerFragment> cut)
    {
        // Retries the find and the click until the consent screen has rendered its Accept button.
        cut.WaitForAssertion(() => cut.Find("button:contains('Accept')").Click());
        // Input 11 of the summary holds the administrator's prefilled first name. Waiting for it
        // proves the summary has loaded the invitation's data before anything is typed. The index
        // depends on the form's field order.
        cut.WaitForAssertion(() => Assert.Equal("Spyros", cut.FindComponent<SummarizeInvitation>().FindAll("input")[11].GetAttribute("value")));
        var summary = cut.FindComponent<SummarizeInvitation>().Instance;
        // Picks the text field that has an end adornment and is not a select, which is the contact
        // e-mail box. Its adornment button on the next line adds the typed address as a chip.
        cut.Find("div.mud-input:has(input.mud-input-root-adorned-end:not(.mud-select-input)) input").Input("tenders@ionianmarble.example");
        cut.Find("div.mud-input:has(input.mud-input-root-adorned-end:not(.mud-select-input)) .mud-input-adornment-end button").Click();
        cut.WaitForAssertion(() => Assert.Contains("tenders@ionianmarble.example", cut.Find(".mud-chipset").TextContent));
        // Sets the profile on the view model directly instead of through the dropdown. Single
        // throws unless the service returns exactly one profile.
        summary.InvitationViewModel.SelectedCompanyProfile = (await summary.InvitationViewModel.GetCompanyProfileListAsync()).Single();
        return summary;
    }

    [Fact]
    public async Task The_invited_company_confirms_its_data_and_is_registered_with_its_administrator_CPV_codes_and_profile()
    {
        var cut = RenderInvitation(Code);
        cut.WaitForAssertion(() => Assert.Contains("By registering you accept", cut.Markup));

        await AcceptAndFill(cut);
        // The CPV table lists the codes carried by the invitation, in this order, before Sign up
        // is pressed.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "44100000-1", "44400000-4" }, cut.FindAll(".mud-table-body tr td:first-child").Select(td => td.TextContent)));
        cut.Find("button:contains('Sign up')").Click();

        // Registration ends by navigating to the success route, so the URI is the signal that the
        // whole sign-up finished.
        cut.WaitForAssertion(() => Assert.EndsWith("/successinvite", Services.GetRequiredService<NavigationManager>().Uri));
        // The organisation is found by its registration number. The assertions below check what
        // registration copied from the invitation and the form: name, country, the chip e-mail as
        // the only Rfx address, and the chosen profile.
        var organization = Store.Organizations.Single(o => o.RegistrationNumber == "997766554");
        Assert.Equal("Ionian Marble Works S.A.", organization.Name);
        Assert.Equal("Greece", organization.Country.Name);
        Assert.Equal(new[] { "tenders@ionianmarble.example" }, organization.Rfxs);
        Assert.Equal("LegalEntity", organization.ProfileCode);
        // Exactly one user is created for the organisation, and that user is its profile
        // administrator.
        var admin = Store.Users.Single(u => u.OrganizationId == organization.Id);
        Assert.True(admin.IsProfileAdmin);
        Assert.Equal("spyros.kouris@ionianmarble.example", admin.UserName);
        Assert.Equal(new[] { "44100000-1", "44400000-4" }, Store.OrganizationCpvs.Where(c => c.OrganizationId == organization.Id).Select(c => c.CpvCode));
        Assert.True(Store.InvitedOrganization(Code).IsRegistered);
    }

    [Fact]
    public void A_used_link_says_already_registered_and_an_unknown_code_not_found()
    {
        // Marks the invitation as used before rendering, so the component's first load already
        // sees it as registered.
        Store.InvitedOrganization(Code).IsRegistered = true;
        var used = RenderInvitation(Code);
        used.WaitForAssertion(() => Assert.Contains("This company has already been registered", used.Markup));

        var unknown = RenderInvitation(Guid.Empty.ToString());
        unknown.WaitForAssertion(() => Assert.Contains("The invitation is not valid or the company was not found", unknown.Markup));
        // For an unknown code the page never reaches the consent step.
        Assert.Empty(unknown.FindComponents<Consent>());
    }

    [Fact]
    public async Task Sign_up_with_a_required_field_empty_or_an_invalid_administrator_email_shows_the_forms_message_and_stores_nothing()
    {
        var cut = RenderInvitation(Code);
        await AcceptAndFill(cut);
        // Input 0 is the trading name. Emptying it makes the form invalid before Sign up is
        // clicked.
        cut.FindComponent<SummarizeInvitation>().FindAll("input")[0].Input("");

        cut.Find("button:contains('Sign up')").Click();

        cut.WaitForAssertion(() => Assert.Contains("Trading name is required", cut.Markup));
        // The failed validation must leave the store untouched and the invitation still unused.
        Assert.DoesNotContain(Store.Organizations, o => o.RegistrationNumber == "997766554");
        Assert.False(Store.InvitedOrganization(Code).IsRegistered);

        // Every required field filled, but the administrator's e-mail is not an address.
        cut.FindComponent<SummarizeInvitation>().FindAll("input")[0].Input("Ionian Marble");
        // Input 13 is the administrator's e-mail. It is given a value with no domain, so only the
        // e-mail check can stop the sign-up.
        cut.FindComponent<SummarizeInvitation>().FindAll("input")[13].Input("spyros.kouris");
        cut.WaitForAssertion(() => Assert.DoesNotContain("Trading name is required", cut.Markup));

        // Awaiting the click waits for the whole sign-up, registration included when it goes on.
        await cut.Find("button:contains('Sign up')").ClickAsync(new MouseEventArgs());

        // Only the e-mail message remains. No organisation is stored, the invitation stays unused,
        // and the page does not move to the success route.
        cut.WaitForAssertion(() => Assert.Contains("The email address is not valid", cut.Markup));
        Assert.DoesNotContain(Store.Organizations, o => o.RegistrationNumber == "997766554");
        Assert.False(Store.InvitedOrganization(Code).IsRegistered);
        Assert.DoesNotContain("successinvite", Services.GetRequiredService<NavigationManager>().Uri);
    }
}
