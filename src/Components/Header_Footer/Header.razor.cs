/*
 * Renders a page heading row inside a padded div: an optional icon followed by an h2 title. A
 * MudStack with SpaceBetween justification spreads them apart. Both values come from string
 * parameters that default to empty, so with nothing set only an empty h2 appears.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.Header_Footer
{
    public class Header : ComponentBase
    {
        [Parameter]
        public string PageTitle { get; set; } = string.Empty;
        [Parameter]
        public string PageTitleIcon { get; set; } = string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "color:#404040;box-shadow:none; padding-bottom: 30px");
            builder.OpenComponent<MudStack>(2);
            builder.AddComponentParameter(3, "Row", true);
            builder.AddComponentParameter(4, "Spacing", 3);
            builder.AddComponentParameter(5, "Justify", Justify.SpaceBetween);
            builder.AddComponentParameter(6, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                // The icon is rendered only for a non-empty PageTitleIcon; a null or empty value
                // skips sequence numbers 8 to 12. The h2 keeps its fixed numbers 13 to 16, so the
                // renderer's diff still matches it across both cases.
                if (!string.IsNullOrEmpty(PageTitleIcon))
                {
                    stackBuilder.OpenComponent<MudIcon>(8);
                    stackBuilder.AddComponentParameter(9, "Icon", PageTitleIcon);
                    // The icon's path markup is read in a 32-unit coordinate space, whatever size
                    // Large renders it at.
                    stackBuilder.AddComponentParameter(10, "ViewBox", "0 0 32 32");
                    stackBuilder.AddComponentParameter(11, "Size", Size.Large);
                    stackBuilder.AddComponentParameter(12, "Style", "color: #0080C5;");
                    stackBuilder.CloseComponent();
                }
                stackBuilder.OpenElement(13, "h2");
                stackBuilder.AddAttribute(14, "class", "pageTitle");
                stackBuilder.AddAttribute(15, "style", "margin-bottom: 0;");
                stackBuilder.AddContent(16, PageTitle);
                stackBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
