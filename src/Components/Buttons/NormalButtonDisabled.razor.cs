/*
 * Renders a 290 by 48 pixel div with the normalButtonDisabled class that shows ButtonText, with no
 * click handler attached.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal.Components.Buttons
{
    public class NormalButtonDisabled : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width:290px; height: 48px;");
            builder.AddAttribute(2, "class", "normalButtonDisabled");
            builder.AddContent(3, ButtonText);
            builder.CloseElement();
        }

        /// <summary>
        /// This is the only parameter, so this component cannot report clicks.
        /// </summary>
        [Parameter]
        public string? ButtonText { get; set; } = "Button";
    }
}
