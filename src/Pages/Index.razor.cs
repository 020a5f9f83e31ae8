/*
 * Backs the /dashboard page, which hands all of its data loading to a HomePageViewModel. On
 * initialization it builds that view model from the injected services, options, the authentication
 * state provider and the cascaded User. It then awaits InitializeModel, clears the loading flag
 * and re-renders.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.Interfaces.Helpers;
using Application.Services.Common;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using SDK.Interfaces.Billing;
using SDK.Interfaces.Language;
using SDK.Interfaces.Organization;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;

namespace VeldaBex.Portal.Pages
{
    [Route("/dashboard")]
    [Layout(typeof(MainLayout))]
    public partial class Index
    {
        /// <summary>
        /// Supplied by an ancestor that cascades a value under the name "User", and it can be null.
        /// </summary>
        [CascadingParameter(Name = "User")]
        protected UserDto? User { get; set; }
        private Application.ViewModels.HomePageViewModel.HomePageViewModel? _homePage;

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthState { get; set; }

        [Inject] ApiOptions ApiOptions { get; set; }

        [Inject] ICompanyProfilesService CompanyProfilesService { get; set; }

        [Inject] IBillingService BillingService { get; set; }

        [Inject] ISettingsService SettingsService { get; set; }

        [Inject] IMySessionStorageService SessionStorageService { get; set; }

        [Inject] private IOrganizationService OrganizationService { get; set; }

        [Inject] private IUserService UserService { get; set; }

        [Inject] private ILanguageContainerService localizer { get; set; }

        [Inject] private ILanguageService LanguageService { get; set; }

        /// <summary>
        /// Stays true until InitializeModel completes. If that call throws, the flag is never
        /// cleared.
        /// </summary>
        private bool loading = true;

        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);

            _homePage = new(OrganizationService,
            SettingsService,
            LanguageService,
            UserService,
            SessionStorageService,
            BillingService,
            CompanyProfilesService,
            ApiOptions,
            AuthState,
            User!);

            await _homePage.InitializeModel();

            loading = false;

            // Forces a render after the flag change so the loading state is replaced by the loaded
            // content.
            StateHasChanged();
        }
    }
}
