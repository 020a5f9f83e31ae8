/*
 * Tests the wizard in which a person joins an existing company as a user: the VAT-number step, the
 * company chooser, the personal details, the summary and sign-up. Most tests build
 * UserRegistrationViewModel themselves and render the UserRegistration wizard around it, so they
 * can read WizardStep and SelectedOrganization directly. The first test starts from the
 * Registration page instead and takes the model that page created. PassStep1 and Type must be
 * called in wizard order, since each one waits for or finds the step component it fills. Outcomes
 * are checked in the rendered step components and in Store.Users.
 */
using Application.ViewModels.RegistrationViewModel;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Pages.Registration;
using VeldaBex.Portal.Pages.Registration.Registration_Components.NewUser;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class UserRegistrationTests : PortalTestContext
{
    /// <summary>
    /// Registers AutoMapper with the profiles found in the assembly that holds App.
    /// </summary>
    public UserRegistrationTests() => Services.AddAutoMapper(typeof(App).Assembly);

    private (IRenderedComponent<ContainerFragment>, UserRegistrationViewModel) RenderWizard()
    {
        var model = new UserRegistrationViewModel(Services.GetRequiredService<ISettingsService>(), Services.GetRequiredService<IRegistrationService>());
        // UserSelection is called before rendering, so the wizard starts on the user path at step
        // 1.
        model.UserSelection();
        return (RenderWithProviders(b => { b.OpenComponent<UserRegistration>(0); b.AddAttribute(1, "UserRegistrationViewModel", model); b.CloseComponent(); }), model);
    }

    /// <summary>Step 1: Greece (picked on the model, as the select would) and a typed VAT number, then Next.</summary>
    private static async Task PassStep1(IRenderedComponent<ContainerFragment> cut, UserRegistrationViewModel model, string vatNumber)
    {
        // Waits for step 1's inputs; the country is set on the model instead of through the
        // select, the VAT field is the input with a start adornment, and Next is retried until it
        // can be clicked.
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponent<WizardStep1UserAfm>().FindAll("input")));
        model.SelectedVatCountry = (await model.GetVatCountriesAsync()).Single(c => c.Alpha2 == "GR");
        cut.Find("div.mud-input:has(.mud-input-adornment-start) input").Input(vatNumber);
        cut.WaitForAssertion(() => cut.FindComponent<WizardStep1UserAfm>().FindComponent<PrimaryButton>().Find("button").Click());
    }

    /// <summary>Step 2's fields in order: first name, last name, telephone, e-mail, department.</summary>
    private static void Type(IRenderedComponent<ContainerFragment> cut, params string[] values)
    {
        // Values fill step 2's inputs by index with Input, which raises the input event; fields
        // beyond the values given keep what they held.
        for (var i = 0; i < values.Length; i++) cut.FindComponent<WizardStep2UserInfo>().FindAll("input")[i].Input(values[i]);
    }

    [Fact]
    public async Task A_user_joins_the_one_company_under_a_VAT_number_and_is_stored_pending()
    {
        var cut = RenderWithProviders(b => { b.OpenComponent<Registration>(0); b.CloseComponent(); });
        // Ticks the checkbox, picks the second radio option, and continues with the primary button
        // into the user wizard.
        cut.WaitForAssertion(() => cut.Find("input[type=checkbox]").Change(true));
        cut.WaitForAssertion(() => cut.FindAll("input[type=radio]")[1].Click());
        cut.WaitForAssertion(() => cut.FindComponent<PrimaryButton>().Find("button").Click());
        // Reads the page's own model so that PassStep1 can set the country on it.
        var model = cut.FindComponent<Registration>().Instance._userRegistrationViewModel;

        // This VAT number belongs to a single company, so step 1 moves straight to step 2.
        await PassStep1(cut, model, "099999991");

        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<WizardStep2UserInfo>()));
        Type(cut, "Petros", "Ioannou", "2101112233", "petros@aegeansupplies.example", "Sales");
        cut.WaitForAssertion(() => cut.FindComponent<WizardStep2UserInfo>().FindComponent<PrimaryButton>().Find("button").Click());

        // The summary names the company and shows the VAT number with the EL prefix for Greece.
        cut.WaitForAssertion(() => Assert.Contains("register as a user of Aegean Supplies S.A. (VAT number: EL099999991)", cut.FindComponent<SummarizeUser>().Markup));
        cut.FindComponent<WizardStep3UserCreation>().Find("button:contains('Sign up')").Click();

        cut.WaitForAssertion(() => Assert.Contains("Username : petros@aegeansupplies.example", cut.FindComponent<SuccessUser>().Markup));
        var user = Store.Users.Single(u => u.UserName == "petros@aegeansupplies.example");
        // The user is stored under organization 2 as Pending, with the department as job title,
        // the telephone as Phone1, and no profile admin.
        Assert.Equal((2, "Pending", "Sales", "2101112233"), (user.OrganizationId, user.Status, user.JobTitle, user.Address.Phone1));
        Assert.False(user.IsProfileAdmin);
    }

    [Fact]
    public async Task Several_companies_under_a_VAT_number_open_the_chooser_where_Cancel_stays_and_a_pick_goes_on()
    {
        var (cut, model) = RenderWizard();

        // This VAT number belongs to two companies, so the chooser opens with two rows.
        await PassStep1(cut, model, "800555123");
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindComponent<WizardStep1UserAfmChooseOrgComponent>().FindAll("tbody tr").Count));
        cut.WaitForAssertion(() => cut.Find(".mud-dialog button:contains('Cancel')").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindComponents<WizardStep1UserAfmChooseOrgComponent>()));
        // Cancel closes the chooser and leaves the wizard at step 1; pressing Next again reopens
        // it.
        Assert.Equal(1, model.WizardStep);

        cut.FindComponent<WizardStep1UserAfm>().FindComponent<PrimaryButton>().Find("button").Click();
        cut.WaitForAssertion(() => Assert.Contains("Olympus Logistics", cut.FindAll(".mud-dialog tbody tr")[1].TextContent));
        // Picking the second row's radio and then Select moves to step 2 with organization 4.
        cut.WaitForAssertion(() => cut.FindAll(".mud-dialog tbody tr")[1].QuerySelector("input[type=radio]")!.Click());
        cut.WaitForAssertion(() => cut.Find(".mud-dialog button:contains('Select')").Click());
        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<WizardStep2UserInfo>()));
        Assert.Equal(4, model.SelectedOrganization.Id);
    }

    [Fact]
    public async Task A_VAT_number_without_a_company_shows_the_message_and_stays_on_step_1()
    {
        var (cut, model) = RenderWizard();

        // No company holds this VAT number, so an info pop-up appears; closing it with the grey
        // button leaves the wizard on step 1.
        await PassStep1(cut, model, "055555555");
        cut.WaitForAssertion(() => Assert.Contains("No company is registered with this VAT number.", cut.FindComponent<InfoPopUpComponent>().Markup));
        cut.WaitForAssertion(() => cut.Find(".cancelButtonGray").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindComponents<InfoPopUpComponent>()));
        Assert.Equal(1, model.WizardStep);
        Assert.Single(cut.FindComponents<WizardStep1UserAfm>());
    }

    [Fact]
    public async Task Next_waits_for_a_valid_email_and_an_email_already_in_use_stays_on_the_summary()
    {
        var (cut, model) = RenderWizard();
        await PassStep1(cut, model, "099999991");
        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<WizardStep2UserInfo>()));

        // An e-mail without a domain fails validation: the error text shows and step 2 renders no
        // Next button.
        Type(cut, "Nikos", "Georgiou", "2101112233", "nikos.georgiou");
        cut.WaitForAssertion(() => Assert.Contains("The administrator's email is required", cut.FindComponent<WizardStep2UserInfo>().Markup));
        Assert.Empty(cut.FindComponent<WizardStep2UserInfo>().FindComponents<PrimaryButton>());

        Type(cut, "Nikos", "Georgiou", "2101112233", "nikos.georgiou@aegeansupplies.example");
        cut.WaitForAssertion(() => cut.FindComponent<WizardStep2UserInfo>().FindComponent<PrimaryButton>().Find("button").Click());
        // This address belongs to an existing user, so Sign up leaves the button enabled, shows no
        // success view, and the store still holds only one user with that e-mail.
        cut.WaitForAssertion(() => cut.FindComponent<WizardStep3UserCreation>().Find("button:contains('Sign up')").Click());
        cut.WaitForAssertion(() => Assert.Null(cut.FindComponent<WizardStep3UserCreation>().Find("button:contains('Sign up')").GetAttribute("disabled")));
        Assert.Empty(cut.FindComponents<SuccessUser>());
        Assert.Single(Store.Users, u => u.Email == "nikos.georgiou@aegeansupplies.example");
    }
}
