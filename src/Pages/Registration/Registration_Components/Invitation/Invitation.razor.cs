/*
 * Shows an invitation page without the shared layout. When a reference code is given, it asks a
 * view model, built from the injected services, to load that invitation. A loading flag marks the
 * page as busy until that load has finished. The consent action hands its work to the same view
 * model and sets the flag around the call. The view model does all the data work, and the
 * component only keeps the loading state and asks for re-renders.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Services.Common;
using Application.ViewModels.InvitationViewModel;
using AutoMapper;
using VeldaBex.Portal.Components.LoadingSpinner;
using VeldaBex.Portal.Pages.Registration.Registration_Components.Invitation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;
using System.Net.Http.Json;
using System.Web;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.Invitation
{
    [Layout(typeof(Shared.NoLayout))]
    public partial class Invitation
    {
        /// <summary>
        /// Assigned only in OnInitializedAsync and shared by both the initial load and the consent
        /// action.
        /// </summary>
        private InvitationViewModel _invitationViewModel;
        /// <summary>
        /// Starts true so that any render while initialization is still awaiting shows the busy
        /// state.
        /// </summary>
        private bool _loading = true;

        [Inject] private ApiOptions ApiOptions { get; set; }

        [Inject] private ICompanyProfilesService CompanyProfilesService { get; set; }

        [Inject] private IUserService userService { get; set; }

        [Inject] private IOrganizationService OrganizationService { get; set; }

        [Inject] private ILanguageContainerService localizer { get; set; }

        [Inject] private IMapper Mapper { get; set; }

        [Inject] private ICpvService CpvService { get; set; }

        [Inject] private IRegistrationService RegistrationService { get; set; }

        [Inject] private ISettingsService SettingsService { get; set; }

        [Inject] private IJSRuntime jsRuntime { get; set; }

        [Inject] private NavigationManager? NavigationManager { get; set; }

        [Parameter] public string ReferenceCode { get; set; } = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            this.InitLocalizedComponent(localizer);

            _invitationViewModel = new InvitationViewModel(SettingsService, Mapper, RegistrationService, CpvService, userService,
                OrganizationService, CompanyProfilesService, ApiOptions);
            // A null or empty code skips loading, but the view model still exists, so the page
            // renders with its unloaded state.
            if (!string.IsNullOrEmpty(ReferenceCode))
            {
              await _invitationViewModel.InitializeModel(ReferenceCode);
            }

            // The flag is cleared and a re-render is requested whether or not a code was loaded.
            _loading = false;
            StateHasChanged();
        }

        private async Task CheckConsentAndContinue()
        {
            // Blazor renders at the handler's first await, so the flag is set first so that the
            // busy state shows during the call.
            _loading = true;
            await _invitationViewModel.CheckConsentAndContinue();
            // Reached only if the view model call returns without throwing.
            _loading = false;
            StateHasChanged();
        }
    }
}
