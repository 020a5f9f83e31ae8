/*
 * Code-behind for a Blazor registration step that takes the shared RegistrationViewModel from its
 * parent and registers itself with the injected localization container on initialization.
 */
using Application.ViewModels.RegistrationViewModel;
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using AKSoftware.Localization.MultiLanguages.Blazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization
{
    public partial class OrganizationRegistration
    {
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Parameter]
        public RegistrationViewModel RegistrationViewModel { get; set; }

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        public void NextStep()
        {
            // Only schedules a re-render, so markup bound to RegistrationViewModel picks up
            // changes made since the last render.
            StateHasChanged();
        }
    }
}
