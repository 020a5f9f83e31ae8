/*
 * Renders a filled MudButton in the Success colour, without drop shadow and sized by inline style
 * to 290 by 48.5 pixels, labelled with ButtonText. Its Disabled state follows IsDisabled, and a
 * click runs Click, which awaits the parent's OnClick before re-rendering this component.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Buttons
{
    public class NewSuccessButton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none; width:290px; height:48.5px; line-height:initial;");
            builder.AddComponentParameter(2, "Variant", Variant.Filled);
            builder.AddComponentParameter(3, "DropShadow", false);
            builder.AddComponentParameter(4, "Color", Color.Success);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            // While Disabled is true the MudButton does not raise OnClick, so neither Click nor
            // the parent's handler is reached.
            builder.AddComponentParameter(6, "Disabled", IsDisabled);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(8, ButtonText)));
            builder.CloseComponent();
        }

        [Inject]
        ILanguageContainerService localizer { get; set; }
        [Parameter]
        public string? ButtonText { get; set; } = "Button";

        [Parameter]
        public EventCallback OnClick { get; set; }

        [Parameter]
        public bool IsDisabled { get; set; } = false;

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
        /// <summary>
        /// An exception from the parent's handler propagates out of this method before
        /// StateHasChanged runs.
        /// </summary>
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
