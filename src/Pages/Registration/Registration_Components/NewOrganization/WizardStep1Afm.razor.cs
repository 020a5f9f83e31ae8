using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;

public partial class WizardStep1Afm
{
    #region Parameters

    ///<summary>
    /// RegistrationViewModel
    /// <example>
    /// <code>
    /// RegistrationViewModel = new RegistrationViewModel();
    /// </code>
    /// </example>
    /// </summary>
    [Parameter]
    public RegistrationViewModel RegistrationViewModel { get; set; }

    /// <summary>
    /// ToOrgRegistration
    /// </summary>
    /// <example>
    /// <code>
    /// ToOrgRegistration = new EventCallback();
    /// </code>
    /// </example>
    [Parameter]
    public EventCallback ToOrgRegistration { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// _vatCountryDtoList
    /// </summary>
    /// <example>
    /// <code>
    /// _vatCountryDtoList = new List<VatCountryDto>();
    /// </code>
    /// </example>
    private List<VatCountryDto> _vatCountryDtoList { get; set; } = new List<VatCountryDto>();

    /// <summary>
    /// _CompanyProfileList
    /// </summary>
    private List<CompanyProfileDto> _CompanyProfileList = new List<CompanyProfileDto>();

    /// <summary>
    /// _registrationNumberTypeDtoList
    /// </summary>
    /// <example>
    /// <code>
    /// _registrationNumberTypeDtoList = new List<RegistrationNumberTypeDto>();
    /// </code>
    /// </example>
    private List<RegistrationNumberTypeDto>? _registrationNumberTypeDtoList = new();

    /// <summary>
    /// DialogService
    /// </summary>
    [Inject]
    private IDialogService DialogService { get; set; }

    /// <summary>
    /// localizer
    /// </summary>
    [Inject]
    private ILanguageContainerService localizer { get; set; }


    /// <summary>
    /// convertFunc
    /// </summary>
    /// <example>
    /// <code>
    /// private Func<VatCountryDto, string?> convertFunc = ci => ci?.Name;
    /// </code>
    /// </example>
    Func<VatCountryDto, string?> convertFunc = ci => ci?.Name;

    /// <summary>
    /// convertFuncCompProf
    /// </summary>
    /// <example>
    /// <code>
    /// private Func<CompanyProfileDto, string?> convertFuncCompProf = ci => ci?.CompanyProfileLocalizations.FirstOrDefault()?.CompanyProfileText;
    /// </code>
    /// </example>
    private Func<CompanyProfileDto, string?> convertFuncCompProf = ci => ci?.CompanyProfileLocalizations.FirstOrDefault()?.CompanyProfileText;

    /// <summary>
    /// convertFuncCompType
    /// </summary>
    /// <example>
    /// <code>
    /// private Func<RegistrationNumberTypeDto, string?> convertFuncCompType = ci => ci?.RegistrationNumberTypeLocalizationsDtos.FirstOrDefault()?.Description;
    /// </code>
    /// </example>
    private Func<RegistrationNumberTypeDto, string?> convertFuncCompType = ci => ci?.RegistrationNumberTypeLocalizationsDtos.FirstOrDefault()?.Description;


    #endregion

    #region Overrides

    /// <summary>
    /// OnInitializedAsync
    /// </summary>
    /// <returns></returns>
    protected override async Task OnInitializedAsync()
    {
        localizer.InitLocalizedComponent(this);
        // The three lists load one after another, each awaited before the next request starts.
        // Until they arrive, the selects render from the empty lists set in their initializers.
        _vatCountryDtoList = await RegistrationViewModel.GetVatCountriesAsync();
        _CompanyProfileList = await RegistrationViewModel.GetCompanyProfileListAsync();
        _registrationNumberTypeDtoList = await RegistrationViewModel.GetRegistrationNumberTypes();
        // Only fills an empty selection, so a type the user already picked survives when this step
        // is rendered again. FirstOrDefault returns the first type in the order the view model
        // gave them.
        if (_registrationNumberTypeDtoList != null && RegistrationViewModel.SelectedRegistrationNumberTypeDto == null && _registrationNumberTypeDtoList.Count() > 0)
        {
            RegistrationViewModel.SelectedRegistrationNumberTypeDto = _registrationNumberTypeDtoList.FirstOrDefault();
        }
        // Forces a render after the default type is set. That selection changes the view model,
        // not a parameter of this component.
        StateHasChanged();
    }
    #endregion

    #region Methods
    /// <summary>
    /// GetOrganizationInfoFromAade
    /// </summary>
    /// <returns></returns>
    private async Task GetOrganizationInfoFromAade()
    {
        var aadeResult = await RegistrationViewModel.GetVatInfoFromAadeAsync();
        // A non-null info counts as a successful lookup. Its data is copied into the view model
        // before the step number changes, so step 2 opens with it already filled in.
        if (aadeResult.info != null)
        {
            RegistrationViewModel.UpdateOrganizationInfo(aadeResult);
            RegistrationViewModel.WizardStep = 2;
            await ToOrgRegistration.InvokeAsync();
            return;
        }
        else if (await RegistrationViewModel.CheckIfVatExistsAsync())
        {
            var parameters = new DialogParameters();
            parameters.Add("ContentText", localizer.Keys["Common:OrganizationFound"]);
            DialogOptions options = new DialogOptions() { MaxWidth = MaxWidth.Medium };
            var dialog = DialogService.Show<InfoPopUpComponent>("", parameters, options);
            // Waits until the popup is closed. The dialog result is not read, and the callback
            // then fires without changing WizardStep, so the parent sees the same step number it
            // had before.
            await dialog.Result;
            await ToOrgRegistration.InvokeAsync();
        }              
        else
        {
            // When the lookup gives nothing and the number is not yet registered, the wizard still
            // moves to step 2, this time without organization data.
            RegistrationViewModel.WizardStep = 2;
            await ToOrgRegistration.InvokeAsync();
        }

    }
    #endregion
}
