/*
 * Shows a full-height loading panel: a frame holding a cover, followed by a spinner bar div. The
 * cover holds either an image or fixed "Loading..." text. Which one appears depends only on the
 * SpinnerImageIcon value that an ancestor cascades by name.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Serilog;

namespace VeldaBex.Portal.Components.LoadingSpinner
{
    public class LoadingSpinner : ComponentBase
    {

        [Parameter] public string SpinnerText { get; set; } = string.Empty;
        /// <summary>
        /// Matched by name, so an ancestor must cascade a string under exactly "SpinnerImageIcon".
        /// Without one it stays empty and the text fallback is shown.
        /// </summary>
        [CascadingParameter(Name = "SpinnerImageIcon")]
        protected string SpinnerImageIcon { get; set; } = string.Empty;
        [Inject] private ILanguageContainerService localizer { get; set; }
        /// <summary>
        /// Runs once, after parameters are first set and before the first render. The lookup
        /// therefore overwrites any SpinnerText the parent passed with the value stored under
        /// Common:Loading.
        /// </summary>
        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            SpinnerText = localizer.Keys["Common:Loading"];
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "containerSpinner");
            builder.AddAttribute(2, "style", "height:100%");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "spinner-frame");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "spinner-cover");
            if (!string.IsNullOrEmpty(SpinnerImageIcon))
            {
                builder.OpenElement(7, "a");
                builder.AddAttribute(8, "class", "spinnerLoaderText1");
                builder.OpenElement(9, "img");
                builder.AddAttribute(10, "src", SpinnerImageIcon);
                builder.AddAttribute(11, "width", "80");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(12, "<a class=\"spinnerLoaderText2\" style=\"color:black !important;\">Loading...</a>");
            }
            // Closes the spinner-cover div in both branches, so the bar is added as a sibling of
            // the cover inside spinner-frame.
            builder.CloseElement();
            builder.AddMarkupContent(13, "<div class=\"spinner-bar\"></div>");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
