/*
 * Renders an options image that toggles a dropdown through an inline script call, and a dropdown
 * holding two flag-image links. The first link invokes the parent's OnClick callback and then
 * re-renders this component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VeldaBex.Portal.Components.DropDownMenu;

public class DropDownMenu : ComponentBase
{
    [Parameter] public EventCallback OnClick { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A fresh GUID-based id is made on every render, so each instance's dropdown div gets a
        // distinct id and the image's onclick names that same id. The id changes whenever the
        // component re-renders.
        var dropdownId = "drdwid" + Guid.NewGuid().ToString();

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dropdown");

        builder.OpenElement(2, "div");
        builder.OpenElement(3, "img");
        // Because it is passed as a plain string, this onclick is emitted as inline browser script
        // rather than as a Blazor event handler.
        builder.AddAttribute(4, "onclick", "myFunction('" + dropdownId + "')");
        builder.AddAttribute(5, "class", "dropbtn");
        builder.AddAttribute(6, "src", "/Images/options.svg");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "id", dropdownId);
        builder.AddAttribute(10, "class", "dropdown-content");

        builder.OpenElement(11, "a");
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
        builder.AddAttribute(13, "style", "cursor:pointer; font-size:1.1em;");
        builder.AddMarkupContent(14, "<img style=\"padding-right:1rem;\" src=\"/Images/icons8-greece-48.png\">");
        builder.CloseElement();

        builder.AddMarkupContent(15, "<hr style=\"opacity:0.2;\">");
        builder.AddMarkupContent(16,
            "<a style=\"cursor:pointer; font-size:1.1em;\"><img style=\"padding-right:1rem;\" src=\"/Images/icons8-great-britain-48.png\"></a>");

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The parent's callback is awaited first, so any state the parent changes is in place before
    /// this component re-renders.
    /// </summary>
    private async Task Click()
    {
        await OnClick.InvokeAsync();
        StateHasChanged();
    }
}
