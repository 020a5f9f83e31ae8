/*
 * Serves the /messages page inside the main layout for authorized users only. The page hands all
 * of its work to MessagesComponent, passing the Id of the user cascaded under the name "User" as
 * partyId.
 */
using AKSoftware.Localization.MultiLanguages;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.Company;
using VeldaBex.Portal.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Messages;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;

namespace VeldaBex.Portal.Pages
{
    /// <summary>
    /// The router and the authorization setup keep users who are not authenticated away from this
    /// page.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/messages")]
    public class Messages : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; } = null!;
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;
        [Inject]
        private IMessagesService MessageService { get; set; } = null!;
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        private IOrganizationService OrganizationService { get; set; } = null!;
        [Inject]
        private ISnackbar Snackbar { get; set; } = null!;
        [Inject]
        private ILanguageContainerService localizer { get; set; } = null!;
        [Inject]
        private IDialogService DialogService { get; set; } = null!;
        [Inject]
        private ISettingsService SettingsService { get; set; } = null!;

        /// <summary>
        /// An ancestor must cascade a UserDto named "User", because BuildRenderTree reads User.Id
        /// on every render.
        /// </summary>
        [CascadingParameter(Name = "User")]
        protected UserDto User { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MessagesComponent>(0);
            // The cascaded user's Id is passed as the parameter named partyId, which selects whose
            // messages MessagesComponent works with.
            builder.AddComponentParameter(1, "partyId", User.Id);
            builder.CloseComponent();
        }
    }
}
