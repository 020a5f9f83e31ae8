/*
 * Guards protected content by redirecting only signed-out visitors to the login route, while
 * signed-in users see an access-denied heading. The heading comes from AuthorizeView's Authorized
 * fragment. NotAuthorized is empty, so a signed-out visitor sees nothing before the redirect. The
 * redirect decision is made in OnInitializedAsync from the cascading authentication state.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace VeldaBex.Portal.Pages.Features
{
    public class RedirectToLogin : ComponentBase
    {
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        /// <summary>
        /// OnInitializedAsync awaits this directly, so an ancestor must cascade the authentication
        /// state task.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState> AuthenticationState { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // The context argument is unused; the heading only tells a signed-in user who reached
            // this component that access is denied.
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
            {
                authorized.OpenElement(2, "h1");
                authorized.AddContent(3, localizer.Keys["RedirectToLogin:AccessDenied"]);
                authorized.CloseElement();
            }));
            // Left empty so a signed-out visitor sees no text while the redirect in
            // OnInitializedAsync takes place.
            builder.AddAttribute(4, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
            {
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            // Only a visitor who is not signed in is sent to sign in; a signed-in user stays to
            // see the access-denied heading.
            if ((await AuthenticationState).User.Identity?.IsAuthenticated != true)
            {
                // NavigateToLogin goes to the given login path and carries the current address as
                // the return URL, so a completed sign-in can come back here.
                Navigation.NavigateToLogin("authentication/LogIn");
            }
        }
    }
}
