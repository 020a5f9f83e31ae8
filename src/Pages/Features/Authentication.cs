/*
 * Handles every /authentication/{action} route by passing the action segment to
 * RemoteAuthenticatorView, which runs the matching sign-in or sign-out step. While logging in, the
 * view shows a localized text paragraph. After a logout, both the success fragment and the
 * completing-logout fragment send the browser to "/" when they render, and the OnLogOutSucceeded
 * callback does the same. A successful login is handed to LoginComplete, which leaves the view's
 * own handling unchanged.
 */
using AKSoftware.Localization.MultiLanguages;
using VeldaBex.Portal.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;

namespace VeldaBex.Portal.Pages.Features
{
    [Layout(typeof(NoLayoutAuthentication))]
    [Route("/authentication/{action}")]
    public class Authentication : ComponentBase
    {
        [Parameter] public string Action { get; set; }

        [Inject] ILanguageContainerService localizer { get; set; }
        [Inject] AuthenticationStateProvider AuthState { get; set; }
        [Inject] IConfiguration Configuration { get; set; }

        [Inject] NavigationManager Navigation { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RemoteAuthenticatorView>(0);
            // The route segment, for example "login" or "logout-callback", selects which step
            // RemoteAuthenticatorView performs.
            builder.AddComponentParameter(1, "Action", Action);
            builder.AddComponentParameter(2, "OnLogOutSucceeded", EventCallback.Factory.Create<RemoteAuthenticationState>(this, LogoutComplete));
            builder.AddComponentParameter(3, "OnLogInSucceeded", EventCallback.Factory.Create<RemoteAuthenticationState>(this, LoginComplete));
            builder.AddAttribute(4, "LoggingIn", (RenderFragment)(loggingIn =>
            {
                loggingIn.OpenElement(5, "p");
                loggingIn.AddContent(6, localizer.Keys["Authentication:LoggingIn"]);
                loggingIn.CloseElement();
            }));
            // The fragment writes no markup; rendering it navigates to "/" as a side effect,
            // without a full page load and adding a history entry.
            builder.AddAttribute(7, "LogOutSucceeded", (RenderFragment)(logOutSucceeded =>
            {
                Navigation.NavigateTo("/", false, false);
            }));
            // Like the success fragment, this leaves the page at once, so nothing is shown while a
            // logout is being completed.
            builder.AddAttribute(8, "CompletingLogOut", (RenderFragment)(completingLogOut =>
            {
                Navigation.NavigateTo("/", false, false);
            }));
            builder.CloseComponent();
        }

        void OnLogoutSucceededEvent(object e) => Navigation.NavigateTo("/", false, false);

        void LoginComplete(RemoteAuthenticationState state)
        {
        }

        /// <summary>
        /// Reached through OnLogOutSucceeded; it navigates to the same "/" target as the two logout
        /// fragments.
        /// </summary>
        void LogoutComplete(RemoteAuthenticationState state)
        {
            Navigation.NavigateTo("/", false, false);
        }
    }
}
