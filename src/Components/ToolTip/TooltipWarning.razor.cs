/*
 * Works the same way as TooltipInfo and differs only in the SVG it draws and in that field being
 * public. A MudTooltip placed to the right wraps a small MudIcon. The tooltip body is a div
 * holding Text, styled by tooltipCss plus AdditionalStyle.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.ToolTip;

public class TooltipWarning : ComponentBase
{
    /// <summary>
    /// The escaped line breaks fall between SVG elements, so inside the icon they add only
    /// whitespace.
    /// </summary>
    public string _warning_icon = "<g clip-path=\"url(#clip0_3358_12874)\">\r\n<path d=\"M8.00004 14.6666C4.31804 14.6666 1.33337 11.682 1.33337 7.99998C1.33337 4.31798 4.31804 1.33331 8.00004 1.33331C11.682 1.33331 14.6667 4.31798 14.6667 7.99998C14.6667 11.682 11.682 14.6666 8.00004 14.6666ZM8.00004 13.3333C9.41453 13.3333 10.7711 12.7714 11.7713 11.7712C12.7715 10.771 13.3334 9.41447 13.3334 7.99998C13.3334 6.58549 12.7715 5.22894 11.7713 4.22874C10.7711 3.22855 9.41453 2.66665 8.00004 2.66665C6.58555 2.66665 5.229 3.22855 4.2288 4.22874C3.22861 5.22894 2.66671 6.58549 2.66671 7.99998C2.66671 9.41447 3.22861 10.771 4.2288 11.7712C5.229 12.7714 6.58555 13.3333 8.00004 13.3333ZM7.33337 9.99998H8.66671V11.3333H7.33337V9.99998ZM7.33337 4.66665H8.66671V8.66665H7.33337V4.66665Z\" fill=\"#E8141C\"/>\r\n</g>\r\n<defs>\r\n<clipPath id=\"clip0_3358_12874\">\r\n<rect width=\"16\" height=\"16\" fill=\"white\"/>\r\n</clipPath>\r\n</defs>";

    [Parameter] public string AdditionalStyle { get; set; } = string.Empty;

    [Parameter] public string Text { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTooltip>(0);
        // The z-index lifts the tooltip above other layered page content.
        builder.AddComponentParameter(1, "Style", "z-index:999999;");
        builder.AddComponentParameter(2, "Placement", Placement.Right);
        // ChildContent is the visible hover target, and TooltipContent below is what pops up.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(icon =>
        {
            icon.OpenComponent<MudIcon>(4);
            icon.AddComponentParameter(5, "ViewBox", "0 0 16 16");
            icon.AddComponentParameter(6, "Size", Size.Small);
            icon.AddComponentParameter(7, "Icon", _warning_icon);
            icon.CloseComponent();
        }));
        builder.AddAttribute(8, "TooltipContent", (RenderFragment)(tip =>
        {
            tip.OpenElement(9, "div");
            tip.AddAttribute(10, "class", "tooltipCss p-2");
            // Added after the class styles and empty by default.
            tip.AddAttribute(11, "style", AdditionalStyle);
            tip.AddContent(12, Text);
            tip.CloseElement();
        }));
        builder.CloseComponent();
    }
}
