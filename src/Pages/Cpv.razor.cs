/*
 * Renders a page that requires an authorized user and shows a loading spinner until initialization
 * clears the loading flag. It then shows the categories component for the organization of the
 * cascaded user. Sequence numbers 0, 1 and 2 keep each rendered frame distinct across renders.
 */
#pragma warning disable 1591

namespace VeldaBex.Portal.Pages
{
    using System.Threading.Tasks;
    using AKSoftware.Localization.MultiLanguages;
    using AKSoftware.Localization.MultiLanguages.Blazor;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using VeldaBex.PortalService.Dtos;
    using VeldaBex.Portal.Components.Cpv;
    using VeldaBex.Portal.Components.LoadingSpinner;
    using VeldaBex.Portal.Shared;

    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/cpvcategories")]
    public class Cpv : ComponentBase
    {
        [Inject]
        private ILanguageContainerService localizer { get; set; }

        [CascadingParameter(Name = "User")] protected UserDto User { get; set; }

        /// <summary>
        /// Starts true, so the first render shows only the spinner until OnInitializedAsync sets it
        /// to false.
        /// </summary>
        private bool _loading = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_loading)
            {
                builder.OpenComponent<LoadingSpinner>(0);
                builder.CloseComponent();
                return;
            }

            // If no User has cascaded in, nothing renders once loading has ended.
            if (User != null)
            {
                builder.OpenComponent<CpvCategoriesComponent>(1);
                builder.AddComponentParameter(2, "SelectedOrganizationId", User.OrganizationId);
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);

            _loading = false;
            // Requests a rerender so the spinner is replaced by the categories content.
            StateHasChanged();
        }
    }
}

#pragma warning restore 1591
