/*
 * Final user-creation wizard step. SignUp runs the view model's CompleteRegistration and, on
 * success, sets NavigateToSuccess, while Back sets WizardStep to 2. Both then invoke
 * ToOrgRegistration, leaving the parent to act on the updated shared view model.
 */
using Application.ViewModels.RegistrationViewModel;
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewUser
{
    public partial class WizardStep3UserCreation
    {
        [Inject]
        private ILanguageContainerService localizer { get; set; }

        [Inject] NavigationManager NavigationManager { get; set; }
        [Parameter]
        public UserRegistrationViewModel UserRegistrationViewModel { get; set; }

        [Parameter]
        public EventCallback ToOrgRegistration { get; set; }

        private bool _processing = false;

        private async Task SignUp()
        {
            // Set before the await and cleared after it, whether or not the registration call
            // returned true.
            _processing = true;

            if (await UserRegistrationViewModel.CompleteRegistration())
            {
                await GotoSuccess();
            }

            _processing = false;
        }

        private async Task Back()
        {
            UserRegistrationViewModel.WizardStep = 2;
            await ToOrgRegistration.InvokeAsync();
        }

        private async Task GotoSuccess()
        {
            UserRegistrationViewModel.NavigateToSuccess = true;
            await ToOrgRegistration.InvokeAsync();
        }
    }
}
