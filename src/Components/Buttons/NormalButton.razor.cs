/*
 * Renders a clickable div with the normalButton class and an inline size of 290 by 48 pixels, with
 * the width marked !important, showing ButtonText as its text. Clicking it awaits the parent's
 * OnClick through Click and then re-renders this component.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VeldaBex.Portal.Components.Buttons
{
    public class NormalButton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width:290px !important;height: 48px;");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddAttribute(3, "class", "normalButton");
            builder.AddContent(4, ButtonText);
            builder.CloseElement();
        }

        [Inject]
        ILanguageContainerService localizer { get; set; }
        [Parameter]
        public string? ButtonText { get; set; } = "Button";
      
        [Parameter]
        public EventCallback OnClick { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
        /// <summary>
        /// With no OnClick bound, the await completes immediately and only the re-render runs.
        /// </summary>
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
