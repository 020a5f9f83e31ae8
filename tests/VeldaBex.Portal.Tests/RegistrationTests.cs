/*
 * Drives the supplier registration wizard through bUnit, clicking and typing into the rendered
 * MudBlazor markup and then checking the view model and the test store. The first test starts on
 * the Registration landing page and walks all five steps. The other tests render
 * OrganizationRegistration directly, with a view model from NewModel that is often preset to a
 * later step. Step 2 fields are addressed by their input position, so every test here assumes that
 * form's field order. Helpers look elements up again after each action because every keystroke
 * re-renders the form.
 */
using Application.Services.Common;
using Application.ViewModels.RegistrationViewModel;
using AutoMapper;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using SDK.Interfaces.Aade;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Pages.Registration;
using VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;
using VeldaBex.PortalService.Dtos;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class RegistrationTests : PortalTestContext
{
    /// <summary>
    /// Registers the portal assembly's AutoMapper profiles so that IMapper resolves for both the
    /// pages and NewModel; xUnit builds a new instance, and so a new context, for every test.
    /// </summary>
    public RegistrationTests() => Services.AddAutoMapper(typeof(App).Assembly);

    private RegistrationViewModel NewModel()
    {
        // Builds the view model from the same container the rendered components use, so its calls
        // reach the same service doubles and store that the assertions read.
        var model = new RegistrationViewModel(Services.GetRequiredService<ISettingsService>(), Services.GetRequiredService<IAadeService>(),
            Services.GetRequiredService<IMapper>(), Services.GetRequiredService<IRegistrationService>(), Services.GetRequiredService<ICpvService>(),
            Services.GetRequiredService<ICompanyProfilesService>(), Services.GetRequiredService<ApiOptions>());
        // Called before anything is rendered; the tests that render OrganizationRegistration
        // directly start from the state this call leaves.
        model.OrganizationSelection();
        return model;
    }

    /// <summary>Types into the index-th input of step 2, found afresh since every keystroke re-renders the form.</summary>
    private static void Type(IRenderedComponent<ContainerFragment> cut, int index, string value, bool immediate = true)
    {
        // FindAll is called inside this helper, not once by the caller, so an input element
        // discarded by the previous re-render is never reused.
        var input = cut.FindComponent<WizardStep2InfoLegalEntity>().FindAll("input")[index];
        // Input raises oninput for fields bound per keystroke, and Change raises onchange for
        // fields that only take their value when the input is left.
        if (immediate) input.Input(value); else input.Change(value);
    }

    /// <summary>Step 1: Greece (picked on the model, as the select would) and a typed VAT number, then Next.</summary>
    private static async Task PassStep1(IRenderedComponent<ContainerFragment> cut, RegistrationViewModel model, string vatNumber)
    {
        // Step 1 renders asynchronously, so the wait retries until its inputs exist.
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponent<WizardStep1Afm>().FindAll("input")));
        // Single throws unless the VAT country list holds exactly one entry with Alpha2 GR.
        model.SelectedVatCountry = (await model.GetVatCountriesAsync()).Single(c => c.Alpha2 == "GR");
        // The VAT number box is picked as the MudBlazor input that has a start adornment.
        cut.Find("div.mud-input:has(.mud-input-adornment-start) input").Input(vatNumber);
        // The click sits inside WaitForAssertion so that it is retried until the Next button has
        // rendered.
        cut.WaitForAssertion(() => cut.FindComponent<WizardStep1Afm>().FindComponent<PrimaryButton>().Find("button").Click());
    }

    [Fact]
    public async Task A_company_known_to_AADE_registers_with_its_administrator_CPV_codes_and_profile()
    {
        var cut = RenderWithProviders(b => { b.OpenComponent<Registration>(0); b.CloseComponent(); });
        // Each landing page action is wrapped in a wait: tick the checkbox, pick the first radio
        // option, then press the primary button, each retried until its element is present.
        cut.WaitForAssertion(() => cut.Find("input[type=checkbox]").Change(true));
        cut.WaitForAssertion(() => cut.FindAll("input[type=radio]")[0].Click());
        cut.WaitForAssertion(() => cut.FindComponent<PrimaryButton>().Find("button").Click());
        // Reads the view model that the page created through its field, so the test can set values
        // that the dropdowns would otherwise supply.
        var model = cut.FindComponent<Registration>().Instance._registrationViewModel;
        // Single: the test data offers exactly one company profile, and any other count fails the
        // test here.
        model.SelectedCompanyProfile = (await model.GetCompanyProfileListAsync()).Single();

        await PassStep1(cut, model, "094019245");

        // Input 0 is prefilled with the Latin-script name returned by the AADE double. The Greek
        // legal name that ends up in the store is asserted at the end of the test.
        cut.WaitForAssertion(() => Assert.Equal("THESSALY FOODS", cut.FindComponent<WizardStep2InfoLegalEntity>().FindAll("input")[0].GetAttribute("value")));
        // The positions used are 2 company name, 3 phone, 5 general e-mail (bound on change), 7
        // contact e-mail, and 8, 9, 10 administrator first name, last name and e-mail.
        Type(cut, 2, "Thessaly Foods S.A.");
        Type(cut, 3, "2410123456");
        Type(cut, 5, "info@thessalyfoods.example", immediate: false);
        Type(cut, 8, "Eleni"); Type(cut, 9, "Markou"); Type(cut, 10, "eleni@thessalyfoods.example");
        Type(cut, 7, "tenders@thessalyfoods.example");
        // Add moves the e-mail typed at position 7 into the list that is later saved as the
        // organization's Rfxs.
        cut.Find("button:contains('Add')").Click();
        cut.FindComponent<WizardStep2InfoLegalEntity>().FindComponent<PrimaryButton>().Find("button").Click();

        // Step 3 opens with AADE's address and the VAT country's defaults.
        cut.WaitForAssertion(() => Assert.Equal("41222", cut.Find("#streetPostalCode input, input#streetPostalCode").GetAttribute("value")));
        cut.WaitForAssertion(() => Assert.Equal("Euro", model.SelectedCurrency?.Name));
        cut.FindComponent<WizardStep3Address>().FindComponent<PrimaryButton>().Find("button").Click();

        // Step 4: two codes of one division picked in the CPV dialog.
        cut.WaitForAssertion(() => cut.FindComponent<WizardStep4Cpv>().FindComponents<PrimaryButton>()[0].Find("button").Click());
        // Last takes the final grid item in the dialog whose text contains the division name.
        cut.WaitForAssertion(() => cut.FindAll(".mud-dialog .mud-grid-item").Last(i => i.TextContent.Contains("Office and computing")).Click());
        // The division lists three codes. Ticking rows 0 and 2 gives the two codes that are
        // asserted afterwards, in that order.
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".mud-dialog tbody tr").Count));
        cut.FindAll(".mud-dialog tbody tr")[0].QuerySelector("input[type=checkbox]")!.Change(true);
        cut.FindAll(".mud-dialog tbody tr")[2].QuerySelector("input[type=checkbox]")!.Change(true);
        cut.WaitForAssertion(() => Assert.Contains("Selected categories : 2", cut.Find(".mud-dialog").TextContent));
        // Continue and then Save close the dialog and copy the ticked codes into
        // model.SelectedCpvList.
        cut.Find(".mud-dialog button:contains('Continue')").Click();
        cut.WaitForAssertion(() => cut.Find(".mud-dialog button:contains('Save')").Click());
        cut.WaitForAssertion(() => Assert.Equal(new[] { "30190000-7", "30213000-5" }, model.SelectedCpvList.Select(c => c.CpvCode)));
        // On step 4 the first primary button opened the CPV dialog and the second moves on.
        cut.FindComponent<WizardStep4Cpv>().FindComponents<PrimaryButton>()[1].Find("button").Click();

        cut.WaitForAssertion(() => cut.FindComponent<WizardStep5Creation>().Find("button:contains('Sign up')").Click());

        cut.WaitForAssertion(() => Assert.Contains("eleni@thessalyfoods.example", cut.FindComponent<Success>().Markup));
        var organization = Store.Organizations.Single(o => o.RegistrationNumber == "094019245");
        Assert.Equal("ΘΕΣΣΑΛΙΚΑ ΤΡΟΦΙΜΑ ΑΝΩΝΥΜΗ ΕΤΑΙΡΕΙΑ", organization.Name);
        Assert.Equal("LegalEntity", organization.ProfileCode);
        // Only the e-mail added as a contact ends up in Rfxs; the general e-mail at position 5 is
        // not among them.
        Assert.Equal(new[] { "tenders@thessalyfoods.example" }, organization.Rfxs);
        // Single also proves that registration created exactly one user for the organization, the
        // administrator.
        var admin = Store.Users.Single(u => u.OrganizationId == organization.Id);
        Assert.True(admin.IsProfileAdmin);
        Assert.Equal("eleni@thessalyfoods.example", admin.UserName);
        Assert.Equal(new[] { "30190000-7", "30213000-5" }, Store.OrganizationCpvs.Where(c => c.OrganizationId == organization.Id).Select(c => c.CpvCode));
    }

    [Fact]
    public async Task A_VAT_number_AADE_does_not_know_stops_at_the_popup_when_registered_and_else_opens_an_empty_step_2()
    {
        var model = NewModel();
        // The prepared model is handed in as the RegistrationViewModel parameter, so the test and
        // the component share one instance.
        var cut = RenderWithProviders(b => { b.OpenComponent<OrganizationRegistration>(0); b.AddAttribute(1, "RegistrationViewModel", model); b.CloseComponent(); });

        // The store treats this number as already registered, so step 1 shows a popup instead of
        // advancing.
        await PassStep1(cut, model, "099999991");
        cut.WaitForAssertion(() => Assert.Contains("already registered", cut.FindComponent<InfoPopUpComponent>().Markup));
        cut.WaitForAssertion(() => cut.Find(".cancelButtonGray").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindComponents<InfoPopUpComponent>()));
        // After the popup is closed, the wizard is still on step 1.
        Assert.Equal(1, model.WizardStep);

        // A number that is neither registered nor known to AADE: step 2 opens, and a null
        // TradingName shows that nothing was prefilled.
        cut.Find("div.mud-input:has(.mud-input-adornment-start) input").Input("055555555");
        cut.FindComponent<WizardStep1Afm>().FindComponent<PrimaryButton>().Find("button").Click();
        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<WizardStep2InfoLegalEntity>()));
        Assert.Null(model.TradingName);
    }

    [Fact]
    public void Step_2_shows_the_forms_messages_and_stays_while_a_required_field_or_a_contact_email_is_missing()
    {
        var model = NewModel();
        // Setting VATNumber and WizardStep directly skips step 1 while leaving the model as step 1
        // would.
        model.VATNumber = "055555555";
        model.WizardStep = 2;
        var cut = RenderWithProviders(b => { b.OpenComponent<OrganizationRegistration>(0); b.AddAttribute(1, "RegistrationViewModel", model); b.CloseComponent(); });
        var step = cut.FindComponent<WizardStep2InfoLegalEntity>();

        // Pressing Next with every field empty shows the required-field messages and keeps the
        // wizard on step 2.
        step.FindComponent<PrimaryButton>().Find("button").Click();
        cut.WaitForAssertion(() => Assert.Contains("The full company name in English is required", step.Markup));
        Assert.Equal(2, model.WizardStep);

        // Every other required field is filled, including position 1, so the missing contact
        // e-mail is the only thing still blocking.
        foreach (var (index, value) in new[] { (0, "Hand Typed"), (1, "Hand Typed Ltd"), (2, "Hand Typed Ltd"), (3, "2101234567"), (8, "Eleni"), (9, "Markou"), (10, "eleni@example.com") })
            Type(cut, index, value);
        Type(cut, 5, "info@example.com", immediate: false);
        Type(cut, 7, "not-an-email");
        // Add refuses a malformed address, so the contact list stays empty and Next still does not
        // advance.
        cut.Find("button:contains('Add')").Click();
        cut.WaitForAssertion(() => Assert.Contains("Invalid email address", step.Markup));
        step.FindComponent<PrimaryButton>().Find("button").Click();
        Assert.Empty(model.EmailAccountForInvitation);
        Assert.Equal(2, model.WizardStep);

        // A valid contact address is added, and Next then reaches step 3.
        Type(cut, 7, "tenders@example.com");
        cut.Find("button:contains('Add')").Click();
        step.FindComponent<PrimaryButton>().Find("button").Click();
        cut.WaitForAssertion(() => Assert.Equal(3, model.WizardStep));
    }

    [Fact]
    public async Task Step_3_opens_without_the_VAT_countrys_country_or_the_cultures_language_and_goes_on_once_they_are_chosen()
    {
        // Greece is removed from the countries and English from the languages, so step 3 has
        // nothing to default those fields from.
        Store.Countries.RemoveAll(c => c.Code == "GR");
        Store.Languages.RemoveAll(l => l.Code == "en");
        var model = NewModel();
        // The VAT country still resolves, because it comes from the VAT country list, which is not
        // touched here.
        model.SelectedVatCountry = (await model.GetVatCountriesAsync()).Single(c => c.Alpha2 == "GR");
        (model.Address, model.ZipCode, model.City) = ("Ermou 10", "10563", "Athens");
        model.WizardStep = 3;
        var cut = RenderWithProviders(b => { b.OpenComponent<OrganizationRegistration>(0); b.AddAttribute(1, "RegistrationViewModel", model); b.CloseComponent(); });

        cut.WaitForAssertion(() => Assert.Equal("10563", cut.Find("#streetPostalCode input, input#streetPostalCode").GetAttribute("value")));
        // The time zone still gets a default, while the language and the currency stay unset.
        cut.WaitForAssertion(() => Assert.Equal("(UTC+02:00) Athens", model.SelectedTimeZone?.Name));
        Assert.Null(model.SelectedLanguage);
        Assert.Null(model.SelectedCurrency);

        var step = cut.FindComponent<WizardStep3Address>();
        var (greek, euro) = ((await model.GetLanguagesAsync()).Single(l => l.Code == "el"), (await model.GetCurrencyAsync()).Single(c => c.Code == "EUR"));
        // Values are chosen through each autocomplete's ValueChanged inside the renderer's
        // dispatcher, as a selection in the list would do.
        await cut.InvokeAsync(() => step.FindComponent<MudAutocomplete<CountryDto>>().Instance.ValueChanged.InvokeAsync(model.CountryList.Single(c => c.Code == "CY")));
        await cut.InvokeAsync(() => step.FindComponent<MudAutocomplete<LanguageDto>>().Instance.ValueChanged.InvokeAsync(greek));
        await cut.InvokeAsync(() => step.FindComponent<MudAutocomplete<CurrencyDto>>().Instance.ValueChanged.InvokeAsync(euro));
        step.FindComponent<PrimaryButton>().Find("button").Click();

        cut.WaitForAssertion(() => Assert.Equal(4, model.WizardStep));
        // Compares the chosen names as one tuple, so a single assertion covers all three fields.
        Assert.Equal(("Cyprus", "Greek", "Euro"), (model.SelectedCountry.Name, model.SelectedLanguage.Name, model.SelectedCurrency.Name));
    }
}
