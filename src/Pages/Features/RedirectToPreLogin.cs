/*
 * Shows the localized access-denied heading to signed-in users through AuthorizeView and renders
 * nothing for anyone else. It uses the same localization key as RedirectToLogin but performs no
 * navigation. OnInitialized registers the component with the localizer.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal.Pages.Features
{
    public class RedirectToPreLogin : ComponentBase
    {
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // Only the Authorized fragment is supplied, so AuthorizeView leaves a signed-out
            // visitor with an empty output.
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
            {
                authorized.OpenElement(2, "h1");
                authorized.AddContent(3, localizer.Keys["RedirectToLogin:AccessDenied"]);
                authorized.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }
    }
}
