/*
 * Renders a right-aligned status bar whose content comes from the authentication state that
 * AuthorizeView receives. A signed-in user sees a localized greeting with their name and a log-out
 * link. Anyone else sees a link to the sign-in route. The log-out link runs BeginSignOut, which
 * records the sign-out state before it navigates to the logout route.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace VeldaBex.Portal.Pages
{
    [Route("/LoginStatus")]
    public class LoginStatus : ComponentBase
    {
        [Inject]
        private ILanguageContainerService localizer { get; set; } = null!;
        [Inject]
        private SignOutSessionStateManager SignOutManager { get; set; } = null!;
        [Inject]
        private NavigationManager Navigation { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container text-right");
            builder.OpenComponent<AuthorizeView>(2);
            // context is the current AuthenticationState; the user's Name is passed as an
            // anonymous object so the localized greeting template can fill its Name placeholder.
            builder.AddAttribute(3, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
            {
                authorizedBuilder.OpenElement(0, "div");
                authorizedBuilder.AddContent(1, localizer.Keys["LoginStatus:HelloUser", new { Name = context.User.Identity!.Name! }]);
                authorizedBuilder.OpenElement(2, "a");
                authorizedBuilder.AddAttribute(3, "href", "#");
                authorizedBuilder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginSignOut));
                // Preventing the default click stops the "#" href from changing the URL, so
                // BeginSignOut alone decides where to navigate.
                authorizedBuilder.AddEventPreventDefaultAttribute(5, "onclick", true);
                authorizedBuilder.AddContent(6, localizer.Keys["LoginStatus:LogOut"]);
                authorizedBuilder.CloseElement();
                authorizedBuilder.CloseElement();
            }));
            builder.AddAttribute(4, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorizedBuilder =>
            {
                notAuthorizedBuilder.AddMarkupContent(0, "\r\n            .\r\n            ");
                notAuthorizedBuilder.OpenElement(1, "a");
                // A plain href, so clicking it navigates straight to the authentication login
                // route without any handler.
                notAuthorizedBuilder.AddAttribute(2, "href", "authentication/login");
                notAuthorizedBuilder.AddContent(3, localizer.Keys["LoginStatus:LogInSignUp"]);
                notAuthorizedBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // Registers the component with the localizer so that a language change re-renders the
            // greeting and link texts.
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }
        private async Task BeginSignOut(MouseEventArgs args)
        {
            // The logout route expects this recorded sign-out state, so it has to be set and
            // awaited before navigating there.
            await SignOutManager.SetSignOutState();
            Navigation.NavigateTo("authentication/logout");
        }
    }
}
