/*
 * Handles the final step of the new-organization wizard. SignUp completes the registration and,
 * only on success, runs the follow-up calls in order with the returned id before moving to the
 * success view. Back and GotoSuccess each change state on the shared view model and then invoke
 * the same ToOrgRegistration callback. The parent decides what to show from WizardStep or
 * NavigateToSuccess.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;

public partial class WizardStep5Creation
{
    #region Properties

    [Parameter]
    public RegistrationViewModel? RegistrationViewModel
    {
        get;
        set;
    }
    [Parameter]
    public EventCallback ToOrgRegistration
    {
        get;
        set;
    }

    [Inject]
    private ILanguageContainerService localizer
    {
        get;
        set;
    }

    [Inject]
    private NavigationManager NavigationManager
    {
        get;
        set;
    }

    private bool _processing = false;

    #endregion

    #region Events

    private async Task SignUp()
    {
        _processing = true;
        var response = await RegistrationViewModel.CompleteRegistration();
        
        // On failure no follow-up call or navigation runs, and only the processing flag is
        // cleared.
        if (response.success == true)
        {
            await RegistrationViewModel.SaveCpv(response.id);
            await RegistrationViewModel.FillAssignProfileToOrganizationDto(response.id);
            await RegistrationViewModel.CreateCompanyProfile();
            await GotoSuccess();
        }
        _processing = false;
    }

    private async Task Back()
    {
        RegistrationViewModel.WizardStep = 4;
        await ToOrgRegistration.InvokeAsync();
    }

    private async Task GotoSuccess()
    {
        RegistrationViewModel.NavigateToSuccess = true;
        await ToOrgRegistration.InvokeAsync();
    }

    #endregion
}
