/*
 * Renders the error page used with an ErrorBoundary: a centred error image, a localized "something
 * went wrong" message, a localized prompt and a clickable element labelled "back to home".
 * Clicking that element runs ReturnToHome, which calls Recover on the supplied boundary and then
 * navigates to /dashboard. The localizer is initialized in OnInitialized, before the first render,
 * because BuildRenderTree reads all visible text through localizer.Keys.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using VeldaBex.Portal.Shared;



namespace VeldaBex.Portal.Components.Error
{
    /// <summary>
    /// Names NoLayoutAuthentication as the layout to wrap this component in.
    /// </summary>
    [Layout(typeof(NoLayoutAuthentication))]
    public class ErrorComponent : ComponentBase
    {
        /// <summary>
        /// The caller must pass the boundary whose error this page displays, because ReturnToHome
        /// calls Recover on it without a check.
        /// </summary>
        [Parameter]
        public ErrorBoundary ErrorBoundary { get; set; }
      
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }


        /// <summary>
        /// Registers the component with the localization service before any render, so the
        /// localizer.Keys lookups in BuildRenderTree resolve against an initialized container.
        /// </summary>
        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        /// <summary>
        /// Recover runs first so the boundary has left its error state when the target page renders
        /// inside it. NavigateTo is called with forceLoad false, so the app is not reloaded, and
        /// with replace false, so a new history entry is added.
        /// </summary>
        private async Task ReturnToHome()
        {
             ErrorBoundary.Recover();
             NavigationManager.NavigateTo("/dashboard",false,false);
            
        }

        /// <summary>
        /// Every sequence number is a fixed literal that increases in source order, which lets the
        /// renderer match frames between renders. New frames need numbers that are not already in
        /// use, and the numbers must not be computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Style", "overflow-y: auto; overflow-x:hidden");
            builder.AddComponentParameter(2, "Class", "mudPaperShiftManagementProcessStart");
            builder.AddComponentParameter(3, "Elevation", 0);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudContainer>(5);
                paper.AddComponentParameter(6, "MaxWidth", MaxWidth.Small);
                paper.AddComponentParameter(7, "Class", "mudContainerShifts");
                paper.AddAttribute(8, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenElement(9, "div");
                    container.AddAttribute(10, "style", "text-align:center;");
                    // The image wrapper is static HTML and is added as a single markup frame
                    // instead of separate element frames.
                    container.AddMarkupContent(11, "<div Class=\"HeadetLogoTextLogin px-4\"><img src=\"/Images/IconError.svg\" width=\"400\" height=\"200\"></div>\r\n            ");
                    container.OpenElement(12, "div");
                    container.AddAttribute(13, "class", "row");
                    container.OpenElement(14, "span");
                    container.AddAttribute(15, "class", "loginPagePortalText");
                    container.AddContent(16, localizer.Keys["ErrorComponent:SomethingWentWrong"]);
                    container.CloseElement();
                    container.CloseElement();
                    container.CloseElement();
                }));
                paper.CloseComponent();
                paper.AddMarkupContent(17, "\r\n    ");
                paper.OpenComponent<MudContainer>(18);
                paper.AddComponentParameter(19, "MaxWidth", MaxWidth.Small);
                paper.AddComponentParameter(20, "Class", "mudContainerShifts mt-1");
                paper.AddAttribute(21, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenElement(22, "div");
                    container.AddAttribute(23, "style", "text-align:center;");
                    container.OpenElement(24, "div");
                    container.AddAttribute(25, "class", "row");
                    container.OpenElement(26, "span");
                    container.AddAttribute(27, "class", "aftershiftManagementtext2 p-0");
                    container.AddContent(28, localizer.Keys["ErrorComponent:BackToHomePrompt"]);
                    container.CloseElement();
                    container.CloseElement();
                    container.AddMarkupContent(29, "\r\n            ");
                    container.OpenElement(30, "div");
                    container.AddAttribute(31, "style", "justify-content: center;");
                    container.AddAttribute(32, "class", "row");
                    container.OpenElement(33, "div");
                    container.AddAttribute(34, "style", "width:fit-content;");
                    container.AddAttribute(35, "class", "ghostButton mt-7 mr-3");
                    // The click handler is created with this component as its receiver, so Blazor
                    // re-renders the component after ReturnToHome completes.
                    container.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToHome));
                    container.AddContent(37, localizer.Keys["ErrorComponent:BackToHome"]);
                    container.CloseElement();
                    container.CloseElement();
                    container.CloseElement();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
