using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace VeldaBex.Portal.Pages.Features
{
    /// <summary>
    /// Shown to visitors who are not allowed to see a page. Signed-in users see the access-denied
    /// heading; everyone else sees nothing while the redirect runs.
    /// </summary>
    public class RedirectToLogin : ComponentBase
    {
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
            {
                authorized.OpenElement(2, "h1");
                authorized.AddContent(3, localizer.Keys["RedirectToLogin:AccessDenied"]);
                authorized.CloseElement();
            }));
            builder.AddAttribute(4, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
            {
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            // Runs on every initialization, even for signed-in users, so reaching this component
            // always starts a sign-in round trip.
            Navigation.NavigateToLogin("authentication/LogIn");
        }
    }
}
