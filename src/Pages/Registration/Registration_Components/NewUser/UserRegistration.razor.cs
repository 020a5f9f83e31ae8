/*
 * Hosts the new-user registration wizard inside a MudContainer. If the view model says to navigate
 * to success and a created username is present, only a SuccessUser component is shown. Otherwise
 * it shows a localized heading, the TimeLineUser progress bar and the step component selected by
 * WizardStep. The same view model instance is passed to every child, and each step is given
 * NextStep as its ToOrgRegistration callback so this host re-renders when a step signals progress.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewUser
{
    public class UserRegistration : ComponentBase
    {
        [Parameter]
        public UserRegistrationViewModel UserRegistrationViewModel { get; set; }

        [Inject]
        private ILanguageContainerService? localizer { get; set; }

        /// <summary>
        /// The localizer is prepared here, before the heading lookup in BuildRenderTree.
        /// </summary>
        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);

            base.OnInitialized();
        }

        /// <summary>
        /// Does no work except requesting a re-render. The steps are expected to change the shared
        /// view model themselves, and re-rendering then picks the child component for the new
        /// WizardStep value.
        /// </summary>
        public void NextStep()
        {
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "MaxWidth", MaxWidth.ExtraLarge);
            builder.AddComponentParameter(2, "Class", "mudContainerShifts");
            builder.AddComponentParameter(3, "Style", "padding-top:0px !important;");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
            {
                // Both conditions are required: NavigateToSuccess alone, with a null or empty
                // CreatedUserUsermane, falls through to the wizard view.
                if (UserRegistrationViewModel.NavigateToSuccess && !string.IsNullOrEmpty(UserRegistrationViewModel.CreatedUserUsermane))
                {
                    container.OpenComponent<SuccessUser>(5);
                    container.AddComponentParameter(6, "UserRegistrationViewModel", UserRegistrationViewModel);
                    container.CloseComponent();
                    // This return leaves only the ChildContent lambda. BuildRenderTree still
                    // reaches the CloseComponent for MudContainer, so the builder's open and close
                    // calls stay balanced.
                    return;
                }

                container.OpenElement(7, "div");
                container.AddAttribute(8, "style", "text-align:left");
                container.OpenElement(9, "div");
                container.AddAttribute(10, "class", "row");
                container.OpenElement(11, "span");
                container.AddAttribute(12, "style", "color: #0d47a1; font: 700 24px / 32px Roboto !important;");
                container.AddContent(13, localizer.Keys["Wizard:NewUser"]);
                container.CloseElement();
                container.CloseElement();
                container.CloseElement();
                container.AddMarkupContent(14, "\r\n        ");
                // The timeline receives the same view model, so its highlighted stage follows the
                // WizardStep value that also drives the switch below.
                container.OpenComponent<TimeLineUser>(15);
                container.AddComponentParameter(16, "UserRegistrationViewModel", UserRegistrationViewModel);
                container.CloseComponent();

                // Only steps 1, 2 and 3 render a component. Any other value shows just the heading
                // and timeline with no step content.
                switch (UserRegistrationViewModel.WizardStep)
                {
                    case 1:
                        container.OpenComponent<WizardStep1UserAfm>(17);
                        // EventCallback.Factory.Create with this as receiver ties the callback to
                        // this component, so invoking it from the step runs NextStep against this
                        // host.
                        container.AddComponentParameter(18, "ToOrgRegistration", EventCallback.Factory.Create(this, NextStep));
                        container.AddComponentParameter(19, "UserRegistrationViewModel", UserRegistrationViewModel);
                        container.CloseComponent();
                        break;
                    case 2:
                        container.OpenComponent<WizardStep2UserInfo>(20);
                        container.AddComponentParameter(21, "ToOrgRegistration", EventCallback.Factory.Create(this, NextStep));
                        container.AddComponentParameter(22, "UserRegistrationViewModel", UserRegistrationViewModel);
                        container.CloseComponent();
                        break;
                    case 3:
                        container.OpenComponent<WizardStep3UserCreation>(23);
                        container.AddComponentParameter(24, "ToOrgRegistration", EventCallback.Factory.Create(this, NextStep));
                        container.AddComponentParameter(25, "UserRegistrationViewModel", UserRegistrationViewModel);
                        container.CloseComponent();
                        break;
                }
            }));
            builder.CloseComponent();
        }
    }
}
