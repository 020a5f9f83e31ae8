/*
 * Third step of the organisation registration wizard, collecting address, country, language,
 * timezone and currency. On first render it loads the option lists from the view model, copies any
 * saved address into static fields and picks defaults for the selections from the VAT country and
 * the current culture. It then starts the JavaScript map with an address string. The script
 * reports a chosen place back through ChangeParaContentValue, which overwrites those static
 * fields. NextPage validates the form, copies the static values back into the view model and hands
 * control to the parent through ToOrgRegistration; Back returns to step 2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.PortalService.Dtos;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using static VeldaBex.Common.Utilities.Enums.Enums;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;

public partial class WizardStep3Address
{
    [Inject] ILanguageContainerService localizer { get; set; }
    [Inject] IJSRuntime JSRuntime { get; set; }

    /// <summary>
    /// Text passed to initMap: the saved street, zip and city joined with commas, or the VAT
    /// country name when no street is saved.
    /// </summary>
    public string initialAddress = string.Empty;

    [Parameter] public RegistrationViewModel RegistrationViewModel { get; set; }

    [Parameter] public EventCallback ToOrgRegistration { get; set; }

    private List<LanguageDto> _languageDtoList { get; set; } = new();

    /// <summary>
    /// Gives the display text for each option; a null entry shows as null instead of throwing.
    /// </summary>
    private readonly Func<LanguageDto, string> _convertFuncL = cl => cl?.Name;

    private List<TimezoneDto> _timezoneDtoList { get; set; } = new();

    private readonly Func<TimezoneDto, string> _convertFuncT = ct => ct?.Name;

    private List<CurrencyDto> _currencyDtoList { get; set; } = new();

    private readonly Func<CurrencyDto, string> _convertFuncC = cc => cc?.Name;

    public MudForm _formAddress { get; set; }
    public bool _success { get; set; }
    public string[] _errors { get; set; } = { };

    /// <summary>
    /// Static so that the static JSInvokable method can write them, which also means every instance
    /// of this component shares these values.
    /// </summary>
    private static string _address = string.Empty;
    private static string _postal = string.Empty;
    private static string _town = string.Empty;
    private static CountryDto _countrySelection = new CountryDto();
    private static string _country = string.Empty;
    public static List<CountryDto> _countryList = new List<CountryDto>();

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            localizer.InitLocalizedComponent(this);

            // Awaited before CountryList is read below and copied into the static list.
            await RegistrationViewModel.GetCountriesAsync();
            _languageDtoList = await RegistrationViewModel.GetLanguagesAsync();
            _timezoneDtoList = await RegistrationViewModel.GetTimezoneAsync();
            _currencyDtoList = await RegistrationViewModel.GetCurrencyAsync();
            

            _address = RegistrationViewModel.Address;
            _countryList = RegistrationViewModel.CountryList;
            _postal = RegistrationViewModel.ZipCode;
            _town = RegistrationViewModel.City;

            // An Id of 0 means no country has been chosen yet, so the default comes from the VAT
            // country: its Alpha2 is matched against each Code. FirstOrDefault leaves null when
            // nothing matches.
            if (RegistrationViewModel.SelectedCountry.Id == 0)
            {
                _countrySelection = RegistrationViewModel.CountryList
                    .Where(c => c.Code == RegistrationViewModel.SelectedVatCountry.Alpha2).FirstOrDefault();
            }
            else
            {
                _countrySelection = RegistrationViewModel.SelectedCountry;
            }
            if (RegistrationViewModel.SelectedLanguage is null || RegistrationViewModel.SelectedLanguage.Id == 0)
            {
                // Uses only the language part of the culture name, e.g. "de-AT" gives "de". With no
                // entry for that code none is chosen, and the required field asks for one.
                RegistrationViewModel.SelectedLanguage =
                    _languageDtoList.Where(cl => cl.Code == localizer.CurrentCulture.Name.Split('-')[0]).FirstOrDefault();
            }

            if (RegistrationViewModel.SelectedTimeZone is null || RegistrationViewModel.SelectedTimeZone.Id == 0)
            {
                // Takes the first zone whose CountryCode equals the VAT country's Alpha2, so in a
                // country with several zones the list order decides.
                RegistrationViewModel.SelectedTimeZone = _timezoneDtoList
                    .Where(t => t.CountryCode == RegistrationViewModel.SelectedVatCountry.Alpha2).FirstOrDefault();
            }

            if (RegistrationViewModel.SelectedCurrency is null || RegistrationViewModel.SelectedCurrency.Id == 0)
            {
                // Runs after _countrySelection is set, so the currency follows the chosen
                // country's Currency code. The ?. keeps a missing country from throwing; no
                // currency is then chosen.
                RegistrationViewModel.SelectedCurrency = _currencyDtoList
                    .Where(t => t.Code == _countrySelection?.Currency).FirstOrDefault();
            }

            if (!string.IsNullOrEmpty(RegistrationViewModel.Address))
            {
                // Example: Address "Main St 1", ZipCode "12345", City "Springfield" give "Main St
                // 1, 12345, Springfield".
                initialAddress = RegistrationViewModel.Address + ", " + RegistrationViewModel.ZipCode + ", " +
                                 RegistrationViewModel.City;
            }
            else
            {
                initialAddress = RegistrationViewModel.SelectedVatCountry.Name;
            }
            
            CultureInfo.CurrentUICulture = new CultureInfo("bg-BG");

            await JSRuntime.InvokeVoidAsync("initMap", initialAddress);
            // Values changed in OnAfterRenderAsync do not redraw on their own, so a render is
            // requested here.
            StateHasChanged();
        }
    }
    /// <summary>
    /// A null or empty search returns the whole list. Otherwise Name is matched as a
    /// case-insensitive substring, so "ger" finds "Germany". The three searches below work the same
    /// way on their own lists.
    /// </summary>
    private async Task<IEnumerable<CountryDto>> SearchC(string value, CancellationToken token)
    {
        await Task.Delay(5);
        if (string.IsNullOrEmpty(value))
            return RegistrationViewModel.CountryList;
        return RegistrationViewModel.CountryList.Where(
            x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
    }

    private async Task<IEnumerable<LanguageDto>> SearchL(string value, CancellationToken token)
    {
        await Task.Delay(5);
        if (string.IsNullOrEmpty(value))
            return _languageDtoList;
        return _languageDtoList.Where(
            x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
    }

    private async Task<IEnumerable<TimezoneDto>> SearchT(string value, CancellationToken token)
    {
        await Task.Delay(5);
        if (string.IsNullOrEmpty(value))
            return _timezoneDtoList;
        return _timezoneDtoList.Where(
            x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
    }

    private async Task<IEnumerable<CurrencyDto>> SearchA(string value, CancellationToken token)
    {
        await Task.Delay(5);
        if (string.IsNullOrEmpty(value))
            return _currencyDtoList;
        return _currencyDtoList.Where(
            x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
    }

    private async Task NextPage()
    {
        // Sets _success from the form's validation before any value is copied.
        await CheckSuccess();

        if (_success)
        {
            // The static fields may have been updated by the map script since the first render, so
            // their current values are what gets saved.
            RegistrationViewModel.Address = _address;
            RegistrationViewModel.ZipCode = _postal;
            RegistrationViewModel.City = _town;
            RegistrationViewModel.SelectedCountry = _countrySelection;

            // Organisations of type OResponsible skip step 4 and go straight to step 5.
            if (RegistrationViewModel.PartyTypeId == PartyType.OResponsible)
            {
                RegistrationViewModel.WizardStep = 5;
            }
            else
            {
                RegistrationViewModel.WizardStep = 4;
            }
            await ToOrgRegistration.InvokeAsync();
        }
        else
        {
            // Validating again makes the form show its field errors to the user.
            await _formAddress.Validate();
            StateHasChanged();
        }
    }

    private async Task Back()
    {
        // Goes back without validating or saving this step's fields.
        RegistrationViewModel.WizardStep = 2;
        await ToOrgRegistration.InvokeAsync();
    }

    private async Task CheckSuccess()
    {
        if (_formAddress == null)
        {
            _formAddress = new MudForm();
        }

        await _formAddress.Validate();

        if (_formAddress.IsValid)
        {
            _success = true;
        }
        else
        {
            _success = false;
        }
    }

    /// <summary>
    /// Called from JavaScript; being static, it needs no component instance. The country is the
    /// first entry whose Code contains the given value, ignoring case, so "at" finds "AT". An empty
    /// value matches every entry and takes the first one, and with no match the selection becomes
    /// null.
    /// </summary>
    [JSInvokable]
    public static void ChangeParaContentValue(string street, string postalCode, string town, string country)
    {
        _address = street;
        _postal = postalCode;
        _town = town;
        _country = country;
        _countrySelection = _countryList
            .Where(x => x.Code.Contains(country, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
    }
}
