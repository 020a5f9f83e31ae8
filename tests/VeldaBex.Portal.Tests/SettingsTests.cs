/*
 * Tests the staff settings pages for announcements, terms, e-mail templates and integration
 * settings, each rendered as the Body of MainLayout under a signed-in user. The browser rich text
 * editor is replaced through bUnit JS interop. _editor answers every getHTML call with whatever
 * text the test last set. When EditorLoad is added, each loadHTML call overwrites that text, the
 * way a real editor replaces what was typed. Tests act on the rendered markup and then check the
 * store, and often the page again, to confirm what was saved.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using SDK.Interfaces.Language;
using SDK.Interfaces.Settings;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Components.TermsAndConditions;
using VeldaBex.Portal.Pages;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Xunit;

namespace VeldaBex.Portal.Tests;

/// <summary>The staff's announcements, terms, e-mail templates and integration settings.</summary>
public class SettingsTests : PortalTestContext
{
    /// <summary>What the browser's text editor hands back; the tests set it as if typed.</summary>
    private readonly JSRuntimeInvocationHandler<string> _editor;

    public SettingsTests()
    {
        // The matcher accepts every getHTML call whatever its arguments. Components read the
        // handler's current result as the editor content until the next SetResult.
        _editor = JSInterop.Setup<string>("BlazoredTextEditor.getHTML", _ => true);
        // The browser host provides IConfiguration to the portal.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        // Signs in before any render, so the layout and pages see a user from their first render.
        SignIn(1, "Anna Papadopoulou");
    }

    /// <summary>
    /// Places the page inside MainLayout, so the loading the layout does, such as the customer
    /// languages that ClickRow waits for, also happens in these tests.
    /// </summary>
    private IRenderedComponent<MainLayout> RenderPage<TPage>() where TPage : IComponent =>
        Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => { b.OpenComponent<TPage>(0); b.CloseComponent(); })));

    private static T Wait<T>(IRenderedComponent<MainLayout> layout, Func<T> find)
    {
        // WaitForAssertion retries find until it stops throwing and fails the test on timeout, so
        // the returned value is always one that find produced.
        T found = default;
        layout.WaitForAssertion(() => found = find());
        return found;
    }

    /// <summary>Clicks a row's button once the layout has loaded the languages the dialogs offer.</summary>
    private void ClickRow(IRenderedComponent<MainLayout> layout, string text, int button) =>
        layout.WaitForAssertion(() =>
        {
            Assert.NotEmpty(Services.GetRequiredService<ILanguageService>().CustomerLanguages);
            // Takes the first row whose text contains the given text. In these tests, button 0
            // edits the row and button 1 deletes it.
            layout.FindAll("tbody tr").First(r => r.TextContent.Contains(text)).QuerySelectorAll("button")[button].Click();
        });

    /// <summary>Searches the announcements for a subject, waits for its row alone, then clears the search.</summary>
    private static void SearchThenClear(IRenderedComponent<MainLayout> layout, string subject)
    {
        void Search(string text)
        {
            layout.FindComponent<InfoNews>().FindComponent<MudTextField<string>>().Find("input").Input(text);
            layout.FindComponent<PrimaryButtonSearch>().Find("button").Click();
        }
        Search(subject);
        // Assert.Single fails if the search leaves anything other than the one matching row.
        layout.WaitForAssertion(() => Assert.Contains(subject, Assert.Single(layout.FindAll("tbody tr")).TextContent));
        // An empty search brings the list back to every entry, which the callers then count.
        Search("");
    }

    /// <summary>
    /// Returns the HTML passed to the latest loadHTML call, which is what the page asked the editor
    /// to show. Last throws until such a call exists, and the WaitForAssertion callers rely on that
    /// to retry.
    /// </summary>
    private string Loaded() => (string)JSInterop.Invocations["BlazoredTextEditor.loadHTML"].Last().Arguments[1];

    [Fact]
    public void A_new_anchored_announcement_in_Greek_and_English_replaces_the_landing_title()
    {
        // With EditorLoad added, every text the dialog loads also becomes what getHTML hands back.
        JSInterop.AddInvocationHandler(new EditorLoad(_editor));
        var layout = RenderPage<InfoNews>();
        layout.WaitForAssertion(() => layout.FindComponent<PrimaryButtonAddNew>().Find("button").Click());
        // Waits for the dialog and its editor to exist and for a new announcement's empty
        // paragraph to be loaded.
        var dialog = Wait(layout, () => { var d = layout.FindComponent<InfoNewsEditComponent>(); d.FindComponent<Components.RichTextEditor.RichTextEditor>(); Assert.Equal("<p><br></p>", Loaded()); return d; });

        dialog.FindComponent<MudTextField<string>>().Find("input").Input("Supplier day 2027");
        _editor.SetResult("<p>Join us in March.</p>");
        // Finds the language select by its current value, en-US, and keeps the same component
        // reference for switching back later.
        var language = dialog.FindComponents<MudSelect<string>>().Single(s => s.Instance.Value == "en-US");
        dialog.InvokeAsync(() => language.Instance.ValueChanged.InvokeAsync("el-GR"));
        // Greek has no text yet, so the editor is emptied of the English typing, and gets it back on the way back.
        dialog.WaitForAssertion(() => { Assert.True(string.IsNullOrEmpty(dialog.FindComponent<MudTextField<string>>().Instance.Value)); Assert.Equal("<p><br></p>", Loaded()); });
        dialog.FindComponent<MudTextField<string>>().Find("input").Input("Ημέρα προμηθευτών 2027");
        _editor.SetResult("<p>Ελάτε τον Μάρτιο.</p>");
        dialog.InvokeAsync(() => language.Instance.ValueChanged.InvokeAsync("en-US"));
        dialog.WaitForAssertion(() => { Assert.Equal("Supplier day 2027", dialog.FindComponent<MudTextField<string>>().Instance.Value); Assert.Equal("<p>Join us in March.</p>", Loaded()); });
        // Turning on the dialog's switch marks the announcement as anchored to the home page.
        dialog.FindComponent<MudSwitch<bool>>().Find("input").Change(true);
        dialog.FindComponent<PrimaryButtonSave>().Find("button").Click();

        layout.WaitForAssertion(() => Assert.Contains("Supplier day 2027", layout.Find("tbody").TextContent));
        // Exactly one announcement in the store is anchored, so saving the new one replaced the
        // previous anchor.
        var anchored = Assert.Single(Store.InfoNews, n => n.AnchoredHomePage);
        // Order sorts the code:subject:body strings, so the comparison does not depend on the
        // order of the localizations.
        Assert.Equal(["el:Ημέρα προμηθευτών 2027:<p>Ελάτε τον Μάρτιο.</p>", "en:Supplier day 2027:<p>Join us in March.</p>"],
            anchored.Localizations.Select(l => $"{l.Language.Code}:{l.Subject}:{l.Body}").Order());
        Assert.DoesNotContain("Welcome to the VeldaBex supplier portal", layout.Find("tbody").TextContent);
        // A search and its clearing start again from the whole list, which has the new one and not the one it replaced.
        SearchThenClear(layout, "packaging");
        layout.WaitForAssertion(() =>
        {
            // After the search is cleared, the table shows four rows again, including the new
            // announcement.
            Assert.Equal(4, layout.FindAll("tbody tr").Count);
            Assert.Contains("Supplier day 2027", layout.Find("tbody").TextContent);
            Assert.DoesNotContain("Welcome to the VeldaBex supplier portal", layout.Find("tbody").TextContent);
        });

        // The Login page is rendered on its own to check that the anchored announcement now
        // appears on the landing page.
        var landing = Render<Login>();
        landing.WaitForAssertion(() => Assert.Contains("Supplier day 2027", landing.Markup));
    }

    [Fact]
    public void Staff_edit_one_announcement_and_delete_another_once_confirmed()
    {
        var layout = RenderPage<InfoNews>();
        // Button 0 on the row opens the edit dialog.
        ClickRow(layout, "Scheduled maintenance", 0);
        var dialog = Wait(layout, () => { var d = layout.FindComponent<InfoNewsEditComponent>(); d.FindComponent<Components.RichTextEditor.RichTextEditor>(); return d; });
        dialog.FindComponent<MudTextField<string>>().Find("input").Input("Maintenance moved to Sunday");
        // No EditorLoad is added in this test, so the text set here is the one getHTML returns
        // when Save is pressed.
        _editor.SetResult("<p>Sunday 02:00–04:00.</p>");
        dialog.FindComponent<PrimaryButtonSave>().Find("button").Click();

        layout.WaitForAssertion(() => Assert.Contains("Maintenance moved to Sunday", layout.Find("tbody").TextContent));
        // Id 3 is the record behind the edited row. Its Greek subject is checked to confirm that
        // editing English leaves the other localization as it was.
        var edited = Store.InfoNews.Single(n => n.Id == 3);
        Assert.Equal("<p>Sunday 02:00–04:00.</p>", edited.Localizations.Single(l => l.Language.Code == "en").Body);
        Assert.Equal("Προγραμματισμένη συντήρηση", edited.Localizations.Single(l => l.Language.Code == "el").Subject);

        // The first delete is answered with the back button, so the popup closes and record 4
        // stays in the store.
        ClickRow(layout, "Updated terms of use", 1);
        layout.WaitForAssertion(() => layout.FindComponent<DeletePopUpComponent>().FindComponent<NewBackAndCancelButton>().Find("button").Click());
        layout.WaitForAssertion(() => Assert.Empty(layout.FindComponents<DeletePopUpComponent>()));
        Assert.Contains(Store.InfoNews, n => n.Id == 4);

        // The second delete is confirmed with the primary button, which removes the row and the
        // record.
        ClickRow(layout, "Updated terms of use", 1);
        layout.WaitForAssertion(() => layout.FindComponent<DeletePopUpComponent>().FindComponent<PrimaryButton>().Find("button").Click());
        layout.WaitForAssertion(() => Assert.DoesNotContain("Updated terms of use", layout.Find("tbody").TextContent));
        Assert.DoesNotContain(Store.InfoNews, n => n.Id == 4);
        SearchThenClear(layout, "packaging");
        // Three rows after the reload confirm that the deletion survives a fresh list.
        layout.WaitForAssertion(() => { Assert.Equal(3, layout.FindAll("tbody tr").Count); Assert.DoesNotContain("Updated terms of use", layout.Find("tbody").TextContent); });
    }

    [Fact]
    public async Task Terms_are_saved_per_language_where_the_registration_reads_them()
    {
        var layout = RenderPage<TermsAndConditionsPage>();
        // The first TermsAndConditionsComponent on the page is the privacy policy, stored as
        // InfoNews record 11.
        var privacy = Wait(layout, () => { var t = layout.FindComponents<TermsAndConditionsComponent>()[0]; t.FindComponent<Components.RichTextEditor.RichTextEditor>(); return t; });

        _editor.SetResult("<p>Supplier data is kept five years.</p>");
        privacy.FindComponent<PrimaryButtonSave>().Find("button").Click();
        layout.WaitForAssertion(() =>
        {
            Assert.Equal("<p>Supplier data is kept five years.</p>", Store.InfoNews.Single(n => n.Id == 11).Localizations.Single(l => l.Language.Code == "en").Body);
            Assert.Contains("Saved successfully.", layout.Markup);
        });
        // After the switch to Greek, the next Save stores the Greek text under el.
        await privacy.InvokeAsync(() => privacy.FindComponent<MudSelect<string>>().Instance.ValueChanged.InvokeAsync("el-GR"));
        _editor.SetResult("<p>Τα στοιχεία κρατούνται πέντε χρόνια.</p>");
        privacy.FindComponent<PrimaryButtonSave>().Find("button").Click();

        layout.WaitForAssertion(() => Assert.Equal("<p>Τα στοιχεία κρατούνται πέντε χρόνια.</p>", Store.InfoNews.Single(n => n.Id == 11).Localizations.Single(l => l.Language.Code == "el").Body));
        // Reads the terms again through ISettingsService, the service the test name says
        // registration reads them from, to check that the English text saved earlier is still
        // there.
        var terms = await Services.GetRequiredService<ISettingsService>().GetTermsAndConditionsAsync();
        // Picks the privacy policy by the subject of its first localization.
        var policy = terms.First(t => t.Localizations.First().Subject == "PrivacyPolicy");
        Assert.Equal("<p>Supplier data is kept five years.</p>", policy.Localizations.Single(l => l.Language.Code == "en").Body);
    }

    /// <summary>The browser's editor: loading a text replaces what it hands back, as it would replace the typing.</summary>
    private sealed class EditorLoad : JSRuntimeInvocationHandler
    {
        private readonly JSRuntimeInvocationHandler<string> _editor;

        /// <summary>
        /// The matcher limits this handler to loadHTML calls. False marks it as not a catch-all
        /// handler.
        /// </summary>
        public EditorLoad(JSRuntimeInvocationHandler<string> editor) : base(i => i.Identifier == "BlazoredTextEditor.loadHTML", false)
        {
            _editor = editor;
            // Sets the void result that the base HandleAsync completes with.
            SetVoidResult();
        }

        protected override async Task<Microsoft.JSInterop.Infrastructure.IJSVoidResult> HandleAsync(JSRuntimeInvocation invocation)
        {
            // Argument 1 of loadHTML is the HTML being loaded, and that text becomes getHTML's
            // answer.
            _editor.SetResult((string)invocation.Arguments[1]);
            // As in the browser, the call returns before the load completes.
            await Task.Yield();
            // Completes the invocation with the void result that was set in the constructor.
            return await base.HandleAsync(invocation);
        }
    }

    [Fact]
    public void Terms_typed_in_two_languages_are_kept_through_the_language_switches_until_Save()
    {
        JSInterop.AddInvocationHandler(new EditorLoad(_editor));
        var layout = RenderPage<TermsAndConditionsPage>();
        var privacy = Wait(layout, () => { var t = layout.FindComponents<TermsAndConditionsComponent>()[0]; t.FindComponent<Components.RichTextEditor.RichTextEditor>(); return t; });
        var language = privacy.FindComponent<MudSelect<string>>();
        // Types into the editor, then switches its language and waits for the text it loads.
        void TypeAndSwitch(string typed, string culture, string loaded)
        {
            // Sets the typed text and switches the language in one dispatcher call, so the
            // component reads the typed text at the moment of the switch.
            privacy.InvokeAsync(() => { _editor.SetResult(typed); return language.Instance.ValueChanged.InvokeAsync(culture); });
            privacy.WaitForAssertion(() => Assert.Equal(loaded, Loaded()));
        }

        // Switching to Greek loads the stored Greek text, because nothing had been typed in Greek
        // yet.
        TypeAndSwitch("<p>Kept for five years.</p>", "el-GR", Store.InfoNews.Single(n => n.Id == 11).Localizations.Single(l => l.Language.Code == "el").Body);
        // Switching back to English loads the English text typed earlier, not the stored English
        // text.
        TypeAndSwitch("<p>Κρατούνται πέντε χρόνια.</p>", "en-US", "<p>Kept for five years.</p>");
        privacy.FindComponent<PrimaryButtonSave>().Find("button").Click();

        // A single Save stores the text typed in both languages.
        layout.WaitForAssertion(() => Assert.Equal(["el:<p>Κρατούνται πέντε χρόνια.</p>", "en:<p>Kept for five years.</p>"],
            Store.InfoNews.Single(n => n.Id == 11).Localizations.Select(l => $"{l.Language.Code}:{l.Body}").Order()));
    }

    [Fact]
    public void Terms_typed_before_a_look_at_another_tab_are_saved()
    {
        JSInterop.AddInvocationHandler(new EditorLoad(_editor));
        var layout = RenderPage<TermsAndConditionsPage>();
        var privacy = Wait(layout, () => { var t = layout.FindComponents<TermsAndConditionsComponent>()[0]; t.FindComponent<Components.RichTextEditor.RichTextEditor>(); return t; });
        // The four tabs' editors have loaded their texts before the typing.
        layout.WaitForAssertion(() => Assert.True(JSInterop.Invocations["BlazoredTextEditor.loadHTML"].Count >= 4));
        _editor.SetResult("<p>Kept for five years.</p>");
        // Each tab shown re-renders the tabs' components, the privacy policy's editor too.
        var tabs = layout.FindComponent<MudTabs>();
        // Moving to the second tab and back re-renders the privacy policy's editor, and Save must
        // still store the typed text.
        tabs.FindAll(".mud-tab")[1].Click();
        layout.WaitForAssertion(() => Assert.Contains("Terms of use", tabs.Find(".mud-tab-active").TextContent));
        tabs.FindAll(".mud-tab")[0].Click();
        layout.WaitForAssertion(() => Assert.Contains("Privacy policy", tabs.Find(".mud-tab-active").TextContent));
        privacy.FindComponent<PrimaryButtonSave>().Find("button").Click();

        // Contains is used instead of an exact match, so only the English localization is checked.
        layout.WaitForAssertion(() => Assert.Contains("en:<p>Kept for five years.</p>", Store.InfoNews.Single(n => n.Id == 11).Localizations.Select(l => $"{l.Language.Code}:{l.Body}")));
    }

    [Fact]
    public void A_terms_text_without_a_record_is_created_once_then_updated()
    {
        var layout = RenderPage<TermsAndConditionsPage>();
        // The third component's category, InvitationTerm, has no record yet, so the first Save
        // creates one.
        var invitation = Wait(layout, () => { var t = layout.FindComponents<TermsAndConditionsComponent>()[2]; t.FindComponent<Components.RichTextEditor.RichTextEditor>(); return t; });

        _editor.SetResult("<p>Invited companies accept these terms.</p>");
        invitation.FindComponent<PrimaryButtonSave>().Find("button").Click();
        // The second save updates only once the page holds the id the first one got back.
        layout.WaitForAssertion(() => Assert.Equal(Assert.Single(Store.InfoNews, n => n.Category == "InvitationTerm").Id, invitation.Instance.Info.Id));
        _editor.SetResult("<p>Invited companies accept the new terms.</p>");
        invitation.FindComponent<PrimaryButtonSave>().Find("button").Click();

        // The single localization and the single record together show that the second Save updated
        // the record instead of adding another.
        layout.WaitForAssertion(() => Assert.Equal("<p>Invited companies accept the new terms.</p>", Store.InfoNews.Single(n => n.Category == "InvitationTerm").Localizations.Single().Body));
        Assert.Equal(1, Store.InfoNews.Single(n => n.Category == "InvitationTerm").Section);
    }

    [Fact]
    public async Task Templates_are_found_by_type_language_and_subject()
    {
        var layout = RenderPage<EmailTemplates>();
        // Takes each row's first cell, which is the template name.
        string[] Rows() => layout.FindAll("tbody tr").Select(r => r.Children[0].TextContent).ToArray();
        var languages = Services.GetRequiredService<ILanguageService>();
        // The unfiltered list holds four templates. The wait also covers the loading of the
        // languages that the filter offers.
        layout.WaitForAssertion(() => { Assert.Equal(4, Rows().Length); Assert.NotEmpty(languages.CustomerLanguages); });
        var greek = languages.CustomerLanguages.Single(l => l.Code == "el");
        void Search() => layout.FindComponent<PrimaryButtonSearch>().Find("button").Click();

        // Sets the template type filter to 1 through SelectedValuesChanged, as choosing in the
        // multi-select would.
        await layout.InvokeAsync(() => layout.FindComponent<MudSelect<int>>().Instance.SelectedValuesChanged.InvokeAsync([1]));
        Search();
        layout.WaitForAssertion(() => Assert.Equal(["Company invitation"], Rows()));

        // Clears the type filter and filters by Greek instead, which leaves three templates.
        await layout.InvokeAsync(() => layout.FindComponent<MudSelect<int>>().Instance.SelectedValuesChanged.InvokeAsync([]));
        await layout.InvokeAsync(() => layout.FindComponent<MudSelect<LanguageDto>>().Instance.SelectedValuesChanged.InvokeAsync([greek]));
        Search();
        layout.WaitForAssertion(() => Assert.Equal(["Company invitation", "Company registration", "New message"], Rows()));

        // The last text field on the page is the subject search. It is bound on change, so Change
        // is used.
        layout.FindComponents<MudTextField<string>>().Last().Find("input").Change("registration");
        Search();
        layout.WaitForAssertion(() => Assert.Equal(["Company registration"], Rows()));
    }

    [Fact]
    public void A_template_body_is_saved_with_a_keyword_inserted()
    {
        var layout = RenderPage<EmailTemplates>();
        ClickRow(layout, "Company invitation", 0);
        // The wait ends only after the dialog shows the two keyword chips of this template.
        var dialog = Wait(layout, () => { var d = layout.FindComponent<EmailTemplateEditComponent>(); Assert.Equal(2, d.FindComponents<MudChip<string>>().Count); return d; });

        _editor.SetResult("<p>Please register:</p>");
        var link = dialog.FindComponents<MudChip<string>>().Single(c => c.Markup.Contains("InvitationLink"));
        // Clicking the InvitationLink chip makes the dialog read the current HTML and load it back
        // with the keyword appended after a space.
        dialog.InvokeAsync(() => link.Instance.OnClick.InvokeAsync(new MouseEventArgs()));
        dialog.WaitForAssertion(() => Assert.Equal("<p>Please register:</p> %InvitationLink%", Loaded()));
        // No EditorLoad is added here, so the loaded text is fed back by hand as the editor
        // content before Save.
        _editor.SetResult(Loaded());
        dialog.FindComponent<PrimaryButtonSave>().Find("button").Click();

        layout.WaitForAssertion(() => Assert.Empty(layout.FindComponents<EmailTemplateEditComponent>()));
        // Template type 1 in English is the row that was edited.
        Assert.Equal("<p>Please register:</p> %InvitationLink%", Store.EmailTemplates.Single(t => t.TemplateType == 1 && t.LanguageCode == "en").Body);
    }

    [Fact]
    public void A_template_subject_typed_then_cancelled_keeps_its_old_subject()
    {
        var layout = RenderPage<EmailTemplates>();
        ClickRow(layout, "Company invitation", 0);
        var dialog = Wait(layout, () => { var d = layout.FindComponent<EmailTemplateEditComponent>(); Assert.Equal(2, d.FindComponents<MudChip<string>>().Count); return d; });
        // The last text field in the dialog is the subject. Text typed there is dropped when the
        // dialog is cancelled.
        dialog.FindComponents<MudTextField<string>>().Last().Find("input").Input("Join the VeldaBex portal");
        dialog.FindComponent<NewBackAndCancelButton>().Find("button").Click();

        layout.WaitForAssertion(() =>
        {
            Assert.Empty(layout.FindComponents<EmailTemplateEditComponent>());
            Assert.Contains("%CompanyName% is invited to register", layout.FindAll("tbody tr").First(r => r.TextContent.Contains("Company invitation")).TextContent);
        });
    }

    [Fact]
    public void A_template_without_its_mandatory_keyword_is_refused_with_the_warning()
    {
        var layout = RenderPage<EmailTemplates>();
        ClickRow(layout, "Company invitation", 0);
        var dialog = Wait(layout, () => { var d = layout.FindComponent<EmailTemplateEditComponent>(); Assert.Equal(2, d.FindComponents<MudChip<string>>().Count); return d; });
        var before = Store.EmailTemplates.Single(t => t.TemplateType == 1 && t.LanguageCode == "en").Body;

        // A body without the mandatory keyword makes Save show a warning instead of saving.
        _editor.SetResult("<p>Please register.</p>");
        dialog.FindComponent<PrimaryButtonSave>().Find("button").Click();
        var warning = Wait(layout, () => { var w = layout.FindComponent<WarningPopUpComponent>(); Assert.Contains("does not contain all the mandatory keywords", w.Markup); return w; });
        layout.WaitForAssertion(() => warning.FindComponent<NewBackAndCancelButton>().Find("button").Click());

        layout.WaitForAssertion(() => Assert.Empty(layout.FindComponents<WarningPopUpComponent>()));
        // After the warning is dismissed, the edit dialog stays open and the stored body is
        // unchanged.
        Assert.Single(layout.FindComponents<EmailTemplateEditComponent>());
        Assert.Equal(before, Store.EmailTemplates.Single(t => t.TemplateType == 1 && t.LanguageCode == "en").Body);
    }

    [Fact]
    public void A_template_in_a_language_it_lacks_is_created()
    {
        var layout = RenderPage<EmailTemplates>();
        // This template has a single keyword chip, and the dialog sets its template only after the
        // keywords load.
        ClickRow(layout, "User activation", 0);
        // The dialog sets its template once its keywords are loaded, so the language switch waits for them.
        var dialog = Wait(layout, () => { var d = layout.FindComponent<EmailTemplateEditComponent>(); Assert.Single(d.FindComponents<MudChip<string>>()); return d; });
        // Changes the dialog's language select to value 1. A warning popup follows and is
        // confirmed with its primary button.
        dialog.InvokeAsync(() => dialog.FindComponent<MudSelect<int>>().Instance.ValueChanged.InvokeAsync(1));
        layout.WaitForAssertion(() => layout.FindComponent<WarningPopUpComponent>().FindComponent<PrimaryButton>().Find("button").Click());

        // The subject field is empty, because no template exists yet in the newly selected
        // language.
        layout.WaitForAssertion(() => Assert.True(string.IsNullOrEmpty(dialog.FindComponents<MudTextField<string>>().Last().Instance.Value)));
        dialog.FindComponents<MudTextField<string>>().Last().Find("input").Input("Ο λογαριασμός σας ενεργοποιήθηκε");
        _editor.SetResult("<p>Αγαπητέ/ή %UserName%, ο λογαριασμός σας είναι ενεργός.</p>");
        dialog.FindComponent<PrimaryButtonSave>().Find("button").Click();

        // Save adds a Greek template of type 4, while the English one stays single.
        layout.WaitForAssertion(() => Assert.Contains(Store.EmailTemplates, t => t.TemplateType == 4 && t.LanguageCode == "el" && t.Subject == "Ο λογαριασμός σας ενεργοποιήθηκε"));
        Assert.Single(Store.EmailTemplates, t => t.TemplateType == 4 && t.LanguageCode == "en");
    }

    [Fact]
    public void An_integration_setting_switched_on_is_kept()
    {
        var layout = RenderPage<IntegrationSetting>();
        ClickRow(layout, "QuestionnaireApproved", 0);
        var dialog = Wait(layout, () => layout.FindComponent<IntegrationSettingsEditComponent>());
        // The third text field in the dialog gets the URL, and the switch turns the setting on.
        dialog.FindComponents<MudTextField<string>>()[2].Find("input").Input("https://erp.veldabex.example/hooks/questionnaires");
        dialog.FindComponent<MudSwitch<bool>>().Find("input").Change(true);
        // The dialog's save control is found as div.normalButton.
        dialog.Find("div.normalButton").Click();

        layout.WaitForAssertion(() => Assert.Empty(layout.FindComponents<IntegrationSettingsEditComponent>()));
        // Renders the page again, so the URL is checked in a fresh list and not in the edited row.
        var again = RenderPage<IntegrationSetting>();
        again.WaitForAssertion(() => Assert.Contains("https://erp.veldabex.example/hooks/questionnaires",
            again.FindAll("tbody tr").Single(r => r.TextContent.Contains("QuestionnaireApproved")).TextContent));
        // Record 2 is the QuestionnaireApproved setting, which is now enabled in the store.
        Assert.True(Store.IntegrationSettings.Single(s => s.Id == 2).Enabled);
    }
}
