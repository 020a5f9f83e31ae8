/*
 * Routable page at /success, drawn with the NoLayout layout instead of the shared one. It renders
 * only when handed a RegistrationViewModel carrying a created username, and otherwise sends the
 * browser to the home page.
 */
using VeldaBex.Portal.Shared;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Application.ViewModels.RegistrationViewModel;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization
{
    [Route("/success")]
    [Layout(typeof(NoLayout))]
    public partial class Success
    {
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }

        [Parameter]
        public RegistrationViewModel RegistrationViewModel { get; set; }
  

        private async Task ReturnToHomePage()
        {
           
            // Returns the user to the site root.
            NavigationManager.NavigateTo("/");
        }

        protected override void OnInitialized()
        {
            // With no model or an empty CreatedUserUsermane, localization is never initialized and
            // navigation to the root replaces the page.
            if (RegistrationViewModel is not null && !String.IsNullOrEmpty(RegistrationViewModel.CreatedUserUsermane))
            {
                localizer.InitLocalizedComponent(this);
                base.OnInitialized();
            }
            else
            {
                NavigationManager.NavigateTo("/");
            }
        }

    }

}
