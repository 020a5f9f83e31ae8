/*
 * Shows a success page without the shared layout. It sets up localization when initialized and
 * offers one action, which takes the user back to the site root. It has no other state or service
 * calls.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Services.Common;
using Application.ViewModels.InvitationViewModel;
using AutoMapper;
using VeldaBex.Portal.Components.LoadingSpinner;
using VeldaBex.Portal.Pages.Registration.Registration_Components.Invitation;
using Microsoft.AspNetCore.Components;
using SDK.Interfaces.User;
using MudBlazor;
using Azure;
using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using SDK.Interfaces.Settings;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Organization;
using System.Web;
using System.Text.Json.Nodes;
using SDK.Interfaces.CompanyProfiles;
using MudBlazor.Services;
using IOrganizationService = SDK.Interfaces.Organization.IOrganizationService;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.JSInterop;
using Microsoft.Extensions.Options;



namespace VeldaBex.Portal.Pages.Registration.Registration_Components.Invitation
{
    [Layout(typeof(Shared.NoLayout))]
    public partial class NewTestSuccessInvite
    {
        [Inject] private ILanguageContainerService localizer { get; set; }

        [Inject] private NavigationManager? NavigationManager { get; set; }

        protected override void OnInitialized()
        {
            // Runs before the base initialization, so the component is tied to the injected
            // language container before its first render.
            this.InitLocalizedComponent(localizer);
            base.OnInitialized();
        }

        /// <summary>
        /// Marked async but awaits nothing, so it runs to completion synchronously.
        /// </summary>
        private async Task ReturnToHomePage()
        {
            // With forceLoad false, the app moves to "/" client-side without reloading. With
            // replace false, the move adds a history entry, so the browser Back button returns to
            // this page.
            NavigationManager.NavigateTo("/", false, false);
        }
    }
}
