/*
 * Renders a div with the normalButtonSmall class that shows ButtonText, with no inline size, so
 * its dimensions come only from that class. A click awaits the parent's OnClick through Click and
 * then re-renders this component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Components.Buttons
{
    public class NormalButtonSmall : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddAttribute(2, "class", "normalButtonSmall");
            builder.AddContent(3, ButtonText);
            builder.CloseElement();
        }

        [Parameter]
        public string? ButtonText { get; set; } = "Button";

        [Parameter]
        public EventCallback OnClick { get; set; }

        /// <summary>
        /// If OnClick throws, StateHasChanged is skipped.
        /// </summary>
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
