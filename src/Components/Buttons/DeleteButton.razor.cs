/*
 * Draws a delete control as a plain div with the deleteButton class and a fixed 290px width,
 * showing ButtonText followed by an image from /Images/delete-bin-line.svg. Clicking the div runs
 * Delete, which awaits the parent's OnDelete callback and then re-renders this component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VeldaBex.Portal.Components.Buttons
{
    public class DeleteButton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
            builder.AddAttribute(2, "class", "deleteButton");
            builder.AddAttribute(3, "style", "width:290px;");
            builder.AddContent(4, ButtonText);
            builder.AddMarkupContent(5, "<img src=\"/Images/delete-bin-line.svg\">");
            builder.CloseElement();
        }

        [Parameter]
        public string ButtonText { get; set; } = "Διαγραφή";
        [Parameter]
        public EventCallback OnDelete { get; set; }

        /// <summary>
        /// If the OnDelete handler throws, the exception leaves this method before StateHasChanged
        /// runs.
        /// </summary>
        private async Task Delete()
        {
            await OnDelete.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
