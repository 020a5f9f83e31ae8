/*
 * Exercises the staff directories and the organisation editor. The tests cover a global directory
 * search, e-mail invitations, the Excel export of selected suppliers, editing and rating a
 * company, a supplier editing its own organisation, and the supplier filters of
 * CompanyPageViewModel called directly. Pages render inside MainLayout, and the company page can
 * take an Identifier parameter. Results are checked against the shared Store that the fake back
 * end writes to. The invitation helpers chain the page's Send, the warning confirmation and the
 * e-mail dialog's Send, with a wait at each step because each dialog opens only after the one
 * before it is answered. Browser calls the pages make, reading the text editor's HTML and
 * downloading a file, are answered through bUnit's JSInterop setups.
 */
using Application.ViewModels.CompanyPageViewModel;
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Category;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Scoring;
using SDK.Interfaces.Settings;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.Company;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Pages;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class CompanyTests : PortalTestContext
{
    /// <summary>
    /// Registers an empty configuration for the components that inject IConfiguration.
    /// </summary>
    public CompanyTests() => Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());

    /// <summary>
    /// The Identifier attribute is added only when given, since an attribute the page does not
    /// declare as a parameter would fail at render.
    /// </summary>
    private IRenderedComponent<MainLayout> RenderPage<TPage>(string identifier = null) where TPage : IComponent =>
        Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b =>
        {
            b.OpenComponent<TPage>(0);
            if (identifier is not null) b.AddAttribute(1, "Identifier", identifier);
            b.CloseComponent();
        })));

    /// <summary>
    /// Finds the search button by its component type instead of by its text.
    /// </summary>
    private static void Search(IRenderedComponent<MainLayout> layout) => layout.FindComponent<PrimaryButtonSearch>().Find("button").Click();

    /// <summary>
    /// Reads the second cell of every body row, which the tests compare against company names.
    /// </summary>
    private static string[] Rows(IRenderedComponent<MainLayout> layout) => layout.FindAll("tbody tr td:nth-child(2)").Select(td => td.TextContent).ToArray();

    /// <summary>Opens the global directory, with the editor's body set, and searches a name.</summary>
    private IRenderedComponent<MainLayout> SearchDirectory(string name)
    {
        // The e-mail dialog reads its body from the rich text editor through JS. Every getHTML
        // call returns a fixed template with the keywords %CompanyName% and %InvitationLink%,
        // which the stored invitations later show replaced per company.
        JSInterop.Setup<string>("BlazoredTextEditor.getHTML", _ => true).SetResult("<p>Dear %CompanyName%, register at %InvitationLink%</p>");
        var layout = RenderPage<GlobalDirectory>();
        // Waits for the directory table before typing into the first grid input, the name filter.
        layout.WaitForAssertion(() => layout.FindComponent<GlobalDirectoryCompanyTableCompnent>());
        layout.Find(".mud-grid input").Input(name);
        Search(layout);
        return layout;
    }

    /// <summary>Sends the invitation e-mail once its dialog shows the template and its keyword chips, the recipients' included.</summary>
    private static void SendInvitationEmail(IRenderedComponent<MainLayout> layout, int chips)
    {
        // Send checks the template's keywords, so it waits for their chips.
        layout.WaitForAssertion(() => { Assert.Contains("is invited to register", layout.FindComponent<EmailTemplateEditComponent>().Markup); Assert.Equal(chips, layout.FindComponent<EmailTemplateEditComponent>().FindComponents<MudChip<string>>().Count); });
        // Send is looked up inside the e-mail component, so the click cannot reach the page's own
        // PrimaryButtonSend.
        layout.FindComponent<EmailTemplateEditComponent>().FindComponent<PrimaryButtonSend>().Find("button").Click();
    }

    /// <summary>Invites the selected companies: Send, the prompt confirmed, then the e-mail sent.</summary>
    private static void InviteSelected(IRenderedComponent<MainLayout> layout, int chips)
    {
        // FindComponent returns the first PrimaryButtonSend, which is the page's. The
        // PrimaryButton of the warning popup then confirms.
        layout.FindComponent<PrimaryButtonSend>().Find("button").Click();
        layout.WaitForAssertion(() => layout.FindComponent<WarningPopUpComponent>().FindComponent<PrimaryButton>().Find("button").Click());
        SendInvitationEmail(layout, chips);
    }

    [Fact]
    public async Task The_global_directory_is_searched_by_name_then_by_country_and_cpv_and_a_row_opens_its_company()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<GlobalDirectory>();
        layout.WaitForAssertion(() => layout.FindComponent<GlobalDirectoryCompanyTableCompnent>());

        layout.Find(".mud-grid input").Input("s");
        Search(layout);
        // A one-letter name filter leaves two companies.
        layout.WaitForAssertion(() => Assert.Equal(new[] { "Rhodes Freight Services", "Thessaly Steel Works S.A." }, Rows(layout)));

        var model = layout.FindComponent<GlobalDirectoryCompanyTableCompnent>().Instance.CompanyPageViewModel;
        // The filters are set by invoking the selects' SelectedValuesChanged with items taken from
        // the component's own view model, so the values are the instances the selects hold.
        // InvokeAsync runs each call on the renderer's dispatcher.
        await layout.InvokeAsync(() => layout.FindComponent<MudSelect<VatCountryDto>>().Instance.SelectedValuesChanged.InvokeAsync(model.SearchOrg.AllCountries.Where(c => c.Code == "EL")));
        await layout.InvokeAsync(() => layout.FindComponent<MudSelect<CustomerCPVCategoryDto>>().Instance.SelectedValuesChanged.InvokeAsync(model.SearchOrg.CpvCategories.Where(c => c.CpvCode.StartsWith("60"))));
        Search(layout);
        // Country EL combined with the codes starting 60 leaves one of the two companies the name
        // matched.
        layout.WaitForAssertion(() => Assert.Equal(new[] { "Rhodes Freight Services" }, Rows(layout)));

        layout.Find("tbody tr td:nth-child(2)").Click();
        // Clicking the name cell navigates to that company's page, identified by 103.
        layout.WaitForAssertion(() => Assert.Equal("http://localhost/company/103", Services.GetRequiredService<NavigationManager>().Uri));
    }

    [Fact]
    public void Inviting_two_companies_stores_an_invitation_with_its_own_link_for_each()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = SearchDirectory("s");
        layout.WaitForAssertion(() => Assert.Equal(2, Rows(layout).Length));

        // Ticks every row shown.
        foreach (var check in layout.FindAll("tbody input[type=checkbox]")) check.Change(true);
        // The template's two keyword chips beside the two recipients' ones.
        InviteSelected(layout, 4);

        layout.WaitForAssertion(() => Assert.Equal(2, Store.Invitations.Count));
        // The store adds each invited company after its invitation; the page marks both once the answer is back.
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindComponent<GlobalDirectoryCompanyTableCompnent>().FindComponents<MudTooltip>().Count));
        // Invitations are keyed by organisation identifier, and ordering them makes the check
        // independent of the order they were sent.
        Assert.Equal(new[] { "101", "103" }, Store.Invitations.Select(i => i.OrganizationIdentifier).Order());
        // Each body holds a link built from its own ReferenceCode, so the two invitations differ.
        Assert.All(Store.Invitations, i => Assert.Contains($"/invitation/{i.ReferenceCode}", i.Body));
        // The reference code also finds the invited company in the Store.
        Assert.Equal("Rhodes Freight Services", Store.InvitedOrganization(Store.Invitations.Single(i => i.OrganizationIdentifier == "103").ReferenceCode.ToString()).Name);
        // %CompanyName% is replaced separately in each company's invitation.
        Assert.Contains("Dear Rhodes Freight Services,", Store.Invitations.Single(i => i.OrganizationIdentifier == "103").Body);
        // The recipients are that company's contact addresses, in stored order.
        Assert.Equal(new[] { "ops@rhodesfreight.example", "info@rhodesfreight.example" }, Store.Invitations.Single(i => i.OrganizationIdentifier == "103").Emails);
        // Each contact of an invited company is sent that company's invitation, with its link.
        Assert.Equal(Store.Invitations.SelectMany(i => i.Emails.Select(to => to + i.Body)).Order(), Store.SentEmails.Select(e => e.To + e.Body).Order());
    }

    [Fact]
    public void Without_a_customer_language_of_the_UI_culture_a_company_is_invited_and_then_re_invited()
    {
        // Removing "en" leaves no customer language that matches the UI culture. The invitation
        // must still be sent in that state.
        Store.Languages.RemoveAll(l => l.Code == "en");
        SignIn(1, "Anna Papadopoulou");
        var layout = SearchDirectory("rhodes");
        layout.WaitForAssertion(() => Assert.Equal(new[] { "Rhodes Freight Services" }, Rows(layout)));

        layout.Find("tbody input[type=checkbox]").Change(true);
        // The e-mail dialog opens with the template, one recipient and the two keywords.
        InviteSelected(layout, 3);
        var table = layout.FindComponent<GlobalDirectoryCompanyTableCompnent>();
        // A single tooltip marks the single invited row.
        layout.WaitForAssertion(() => Assert.Single(table.FindComponents<MudTooltip>()));
        Assert.Equal("103", Assert.Single(Store.Invitations).OrganizationIdentifier);

        // Re-invite is on once the row is no longer selected.
        layout.Find("tbody input[type=checkbox]").Change(false);
        layout.WaitForAssertion(() => Assert.False(table.FindComponent<MudTooltip>().Find("button").HasAttribute("disabled")));
        // The re-invite button goes straight to the e-mail dialog without the warning prompt. A
        // second invitation is then stored for the same company beside the first.
        table.FindComponent<MudTooltip>().Find("button").Click();
        SendInvitationEmail(layout, 3);
        layout.WaitForAssertion(() => Assert.Equal(new[] { "103", "103" }, Store.Invitations.Select(i => i.OrganizationIdentifier)));
    }

    [Fact]
    public void The_export_holds_the_rows_of_the_selected_registered_suppliers()
    {
        SignIn(1, "Anna Papadopoulou");
        var workbook = new MemoryStream();
        // Captures the workbook the page hands to downloadFileFromStream. Only for a file named
        // Organizations.xlsx, the stream behind the DotNetStreamReference is copied into memory,
        // blocking until the copy is done. Every call is matched and gets a void result.
        JSInterop.SetupVoid("downloadFileFromStream", i =>
        {
            if (i.Arguments[0] as string == "Organizations.xlsx") ((DotNetStreamReference)i.Arguments[1]!).Stream.CopyToAsync(workbook).GetAwaiter().GetResult();
            return true;
        }).SetVoidResult();
        var layout = RenderPage<CompanyPage>();
        // Three registered suppliers are listed before any selection.
        layout.WaitForAssertion(() => Assert.Equal(new[] { "Aegean Supplies S.A.", "Hellenic Tech Parts Ltd", "Olympus Logistics" }, Rows(layout)));

        var checks = layout.FindAll("tbody input[type=checkbox]");
        checks[0].Change(true);
        // Rows 0 and 2 are ticked. The list is searched again for the second tick because the
        // first change re-renders it.
        layout.FindAll("tbody input[type=checkbox]")[2].Change(true);
        // The export button is the last PrimaryButton of the table component.
        layout.FindComponent<CompanyTableComponent>().FindComponents<PrimaryButton>().Last().Find("button").Click();

        // A non-empty stream shows that the asynchronous export has finished.
        layout.WaitForAssertion(() => Assert.True(workbook.Length > 0));
        var sheet = new XLWorkbook(workbook).Worksheet("Organizations");
        // Row 1 is the header, so two selected suppliers end at row 3. The cells of columns 4 and
        // 9 are checked against values from the Store.
        Assert.Equal(3, sheet.LastRowUsed()!.RowNumber());
        Assert.Equal("Aegean Supplies S.A.", sheet.Cell(2, 1).GetString());
        Assert.Equal("099999991", sheet.Cell(2, 4).GetString());
        Assert.Equal("Olympus Logistics", sheet.Cell(3, 1).GetString());
        Assert.Equal("freight@olympuslogistics.example", sheet.Cell(3, 9).GetString());
    }

    [Fact]
    public async Task Staff_edit_a_company_set_it_inactive_and_rate_it()
    {
        SignIn(1, "Anna Papadopoulou");
        // Identifier "2" opens organisation 2 in the editor.
        var layout = RenderPage<CompanyPage>("2");
        layout.WaitForAssertion(() => Assert.Equal("Aegean Supplies", layout.FindComponent<OrganizationEditComponent>().FindComponents<MudTextField<string>>()[1].Instance.Value));
        var edit = layout.FindComponent<OrganizationEditComponent>();

        // Text field 1 is the trading name, which is checked against TradingName after saving.
        edit.FindComponents<MudTextField<string>>()[1].Find("input").Input("Aegean Supplies Group");
        var mail = edit.FindComponents<MudTextField<string>>().Last();
        // The last text field takes a new contact address, and its adornment button adds that
        // address to the list.
        mail.Find("input").Input("orders@aegeansupplies.example");
        mail.Find(".mud-input-adornment button").Click();
        // The status select is set through ValueChanged with the string "Inactive".
        await layout.InvokeAsync(() => edit.FindComponents<MudSelect<string>>().Single().Instance.ValueChanged.InvokeAsync("Inactive"));
        edit.FindComponent<PrimaryButtonSave>().Find("button").Click();

        // The wait covers the asynchronous save. The status id, trading name and contact list are
        // then read from the Store.
        layout.WaitForAssertion(() => Assert.Equal(Enums.Status.Inactive, Store.Organization(2).Status.Id));
        Assert.Equal("Aegean Supplies Group", Store.Organization(2).TradingName);
        // The new address is stored after the two existing ones.
        Assert.Equal(new[] { "contact@aegeansupplies.example", "nikos.georgiou@aegeansupplies.example", "orders@aegeansupplies.example" }, Store.Organization(2).Rfxs);

        layout.FindAll(".mud-tab")[1].Click();
        // The second tab holds three MudRating controls.
        layout.WaitForAssertion(() => Assert.Equal(3, layout.FindComponents<MudRating>().Count));
        // Only the first rating is set to 4. The Rating above zero filter leaves out any entries
        // stored with no rating.
        await layout.InvokeAsync(() => layout.FindComponents<MudRating>()[0].Instance.SelectedValueChanged.InvokeAsync(4));
        layout.FindComponent<SupplierRatingComponent>().FindComponent<PrimaryButtonSave>().Find("button").Click();
        layout.WaitForAssertion(() => Assert.Equal(new[] { 4 }, Store.ScoringEntries.Where(e => e.OrganizationIdentifier == "2" && e.Rating > 0).Select(e => e.Rating)));
    }

    [Fact]
    public async Task A_contact_email_is_kept_only_when_valid_and_new()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<CompanyPage>("2");
        layout.WaitForAssertion(() => Assert.NotEmpty(layout.FindComponent<OrganizationEditComponent>().FindComponents<MudTextField<string>>()));
        var edit = layout.FindComponent<OrganizationEditComponent>();
        var mail = edit.FindComponents<MudTextField<string>>().Last();

        // All three are refused: a text that is not an address, an empty one, and one that differs
        // from a stored contact only in letter case, so duplicates are matched regardless of case.
        foreach (var refused in new[] { "not-an-email", "", "CONTACT@aegeansupplies.example" })
        {
            mail.Find("input").Input(refused);
            mail.Find(".mud-input-adornment button").Click();
        }
        mail.Find("input").Input("not-an-email");
        // The blur after typing an invalid address is what makes the field show its validation
        // message.
        mail.Find("input").Blur();

        layout.WaitForAssertion(() => Assert.Contains("The email address is not valid", mail.Markup));
        var organization = edit.Instance.OrganizationEditComponentViewModel.SelectedOrganizationDto;
        // The organisation still has only its two original contacts.
        Assert.Equal(2, organization.Rfxs.Count);

        // The back-end refuses an invalid address that did not come through the field.
        organization.Rfxs.Add("not-an-email");
        // UpdateOrganizationAsync reports the refusal as false and leaves the stored contacts
        // unchanged.
        Assert.False(await Services.GetRequiredService<IOrganizationService>().UpdateOrganizationAsync(organization));
        Assert.DoesNotContain("not-an-email", Store.Organization(2).Rfxs);
    }

    [Fact]
    public void A_supplier_sees_and_saves_its_own_organization()
    {
        SignIn(2, "Nikos Georgiou");
        var layout = RenderPage<Pages.Supplier.SupplierInfo>();
        layout.WaitForAssertion(() => Assert.Equal("Aegean Supplies S.A.", layout.FindComponent<OrganizationEditComponent>().FindComponents<MudTextField<string>>()[0].Instance.Value));
        var edit = layout.FindComponent<OrganizationEditComponent>();
        // A supplier gets no status select, and the Active status stays as it was after the save.
        Assert.Empty(edit.FindComponents<MudSelect<string>>());

        edit.FindComponents<MudTextField<string>>()[1].Find("input").Input("Aegean Supplies (own)");
        edit.FindComponent<PrimaryButtonSave>().Find("button").Click();

        layout.WaitForAssertion(() => Assert.Equal("Aegean Supplies (own)", Store.Organization(2).TradingName));
        Assert.Equal(Enums.Status.Active, Store.Organization(2).Status.Id);
    }

    [Fact]
    public async Task Registered_suppliers_are_filtered_by_category_profile_and_creation_dates()
    {
        SignIn(1, "Anna Papadopoulou");
        T S<T>() => Services.GetRequiredService<T>();
        // The view model is built from the container's services. InitializeModel runs before
        // GetFilterData, which loads the supplier categories and company profiles that the filters
        // below choose from.
        var model = new CompanyPageViewModel(S<IOrganizationService>(), S<ISettingsService>(), S<ICpvService>(), S<IAttachmentService>(),
            S<IScoringCategoryService>(), S<IConfiguration>(), S<ISupplierCategoriesService>(), null, S<ICompanyProfilesService>(), isFromGlobalDirectory: false);
        await model.InitializeModel(null!, "en-US");
        await model.GetFilterData();
        // Found runs the search with the current filters and returns the names it shows.
        async Task<string[]> Found()
        {
            await model.SearchOrganizations();
            return model.OrganizationsToShow.Select(o => o.Name).ToArray();
        }

        model.SearchOrg.SelectSuplierCategories(model.SearchOrg.SuplierCatergories.Where(c => c.CustomersCategoryLocalizations.Any(l => l.Description == "IT equipment")).ToList());
        Assert.Equal(new[] { "Hellenic Tech Parts Ltd" }, await Found());

        // With the categories cleared, a lower creation bound 20 days back keeps two
        // organisations. An upper bound 5 days back then keeps only the one created before that.
        model.SearchOrg.SelectSuplierCategories(new());
        model.SearchOrg.FromDateCreated = DateTime.UtcNow.AddDays(-20);
        Assert.Equal(new[] { "Aegean Supplies S.A.", "Olympus Logistics" }, await Found());
        model.SearchOrg.ToDateCreated = DateTime.UtcNow.AddDays(-5);
        Assert.Equal(new[] { "Aegean Supplies S.A." }, await Found());

        // The dates are cleared first so they do not filter. Organisation 2 is moved to profile
        // "Other", and selecting every listed profile drops it, so "Other" is not one of the
        // listed profiles.
        Store.Organization(2).ProfileCode = "Other";
        model.SearchOrg.FromDateCreated = model.SearchOrg.ToDateCreated = null;
        model.SearchOrg.SelectCompanyProfiles(model.SearchOrg.CompanyProfileLocalizations.ToList());
        Assert.Equal(new[] { "Hellenic Tech Parts Ltd", "Olympus Logistics" }, await Found());
    }
}
