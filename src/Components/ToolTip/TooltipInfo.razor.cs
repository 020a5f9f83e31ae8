/*
 * Renders a small information icon that shows a text tooltip, built directly in BuildRenderTree
 * rather than from Razor markup. A MudTooltip placed to the right wraps a MudIcon drawn from
 * inline SVG. The tooltip body is a div holding Text, styled by the tooltipCss class plus whatever
 * AdditionalStyle holds.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.ToolTip;

public class TooltipInfo : ComponentBase
{
    /// <summary>
    /// Inner SVG content, drawn against the 16 by 16 ViewBox set below; its fill colour is fixed
    /// inside the markup.
    /// </summary>
    private string _info_icon = "<g clip-path=\"url(#clip0_2955_10985)\"><path d=\"M8.00004 14.6667C4.31804 14.6667 1.33337 11.682 1.33337 8.00004C1.33337 4.31804 4.31804 1.33337 8.00004 1.33337C11.682 1.33337 14.6667 4.31804 14.6667 8.00004C14.6667 11.682 11.682 14.6667 8.00004 14.6667ZM8.00004 13.3334C9.41453 13.3334 10.7711 12.7715 11.7713 11.7713C12.7715 10.7711 13.3334 9.41453 13.3334 8.00004C13.3334 6.58555 12.7715 5.229 11.7713 4.2288C10.7711 3.22861 9.41453 2.66671 8.00004 2.66671C6.58555 2.66671 5.229 3.22861 4.2288 4.2288C3.22861 5.229 2.66671 6.58555 2.66671 8.00004C2.66671 9.41453 3.22861 10.7711 4.2288 11.7713C5.229 12.7715 6.58555 13.3334 8.00004 13.3334ZM7.33337 4.66671H8.66671V6.00004H7.33337V4.66671ZM7.33337 7.33337H8.66671V11.3334H7.33337V7.33337Z\" fill=\"#0080C5\"/></g><defs><clipPath id=\"clip0_2955_10985\"><rect width=\"16\" height=\"16\" fill=\"white\"/></clipPath></defs>";

    [Parameter] public string AdditionalStyle { get; set; } = string.Empty;

    [Parameter] public string Text { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each call site keeps a fixed sequence number so the renderer can match frames between
        // renders; numbers inside the nested fragments continue the count but belong to those
        // fragments.
        builder.OpenComponent<MudTooltip>(0);
        // The very high z-index keeps the tooltip above other layered page content.
        builder.AddComponentParameter(1, "Style", "z-index:999999;");
        builder.AddComponentParameter(2, "Placement", Placement.Right);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(icon =>
        {
            icon.OpenComponent<MudIcon>(4);
            icon.AddComponentParameter(5, "ViewBox", "0 0 16 16");
            icon.AddComponentParameter(6, "Size", Size.Small);
            icon.AddComponentParameter(7, "Icon", _info_icon);
            icon.CloseComponent();
        }));
        builder.AddAttribute(8, "TooltipContent", (RenderFragment)(tip =>
        {
            tip.OpenElement(9, "div");
            tip.AddAttribute(10, "class", "tooltipCss p-2");
            // Defaults to an empty string, so unless a caller sets it the div gets only the class
            // styling.
            tip.AddAttribute(11, "style", AdditionalStyle);
            tip.AddContent(12, Text);
            tip.CloseElement();
        }));
        builder.CloseComponent();
    }
}
