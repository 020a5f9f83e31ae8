/*
 * Renders a clickable div with the ghostButton class and a 290px width that shows ButtonText,
 * which defaults to "Button". A click is routed through Click, which awaits the parent's OnClick
 * and then re-renders this component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Components.Buttons
{
    public class GhostButton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "Class", "ghostButton");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddAttribute(3, "style", "width:290px;");
            builder.AddContent(4, ButtonText);
            builder.CloseElement();
        }

        [Parameter]
        public string? ButtonText { get; set; } = "Button";

        [Parameter]
        public EventCallback OnClick { get; set; }

        /// <summary>
        /// When no OnClick is bound, InvokeAsync finishes at once and only the re-render happens.
        /// </summary>
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
