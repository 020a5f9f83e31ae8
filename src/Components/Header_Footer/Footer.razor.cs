/*
 * Renders a footer bar fixed to the bottom of the viewport and wraps all of it in a link to an
 * external site. Inside, a MudStack row right-aligns a brand line and a version line. The colours
 * and version text come from three string parameters that default to empty. An empty colour leaves
 * its CSS value blank, and browsers ignore such a declaration.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
namespace VeldaBex.Portal.Components.Header_Footer
{
    public class Footer : ComponentBase
    {
        [Parameter]
        public string Version { get; set; } = string.Empty;
        [Parameter]
        public string BackgroundColor { get; set; } = string.Empty;
        [Parameter]
        public string TextColor { get; set; } = string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The anchor encloses the whole stack, so a click anywhere on the bar follows the
            // link.
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "href", "https://www.vendor.example/");
            builder.OpenComponent<MudStack>(2);
            builder.AddComponentParameter(3, "Row", true);
            builder.AddComponentParameter(4, "Spacing", 2);
            builder.AddComponentParameter(5, "Justify", Justify.FlexEnd);
            builder.AddComponentParameter(6, "AlignItems", AlignItems.End);
            // Fixed positioning with bottom 0 keeps the bar in view while the page scrolls.
            // BackgroundColor and TextColor are inserted verbatim, so they accept any CSS colour
            // form, for example #404040.
            builder.AddComponentParameter(7, "Style", $"width: 100%;position: fixed;bottom: 0;padding: 0.5rem; left: -8px; background-color: {BackgroundColor}; color: {TextColor};");
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.OpenComponent<MudText>(9);
                stackBuilder.AddComponentParameter(10, "Class", "footerText");
                stackBuilder.AddComponentParameter(11, "Align", Align.Right);
                stackBuilder.AddComponentParameter(12, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(13, "© 2023 powered by veldaBex");
                }));
                stackBuilder.CloseComponent();

                stackBuilder.OpenComponent<MudText>(14);
                stackBuilder.AddComponentParameter(15, "Class", "footerText");
                stackBuilder.AddComponentParameter(16, "Align", Align.Right);
                stackBuilder.AddComponentParameter(17, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    // The prefix and Version are added as two separate frames, so an empty Version
                    // still renders the bare "Ver: " label.
                    textBuilder.AddContent(18, "Ver: ");
                    textBuilder.AddContent(19, Version);
                }));
                stackBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
