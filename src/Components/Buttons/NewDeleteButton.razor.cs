/*
 * Renders a filled MudButton in the Error colour, without drop shadow and sized to 290 by 48.5
 * pixels, with an SVG StartIcon and ButtonText as its label. IsDisabled is forwarded to the
 * button's Disabled parameter, and clicks go through Click, which awaits the parent's OnClick and
 * then re-renders.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Components.Buttons
{
    public class NewDeleteButton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            // StartIcon takes SVG markup as a string, and MudBlazor places it inside the icon's
            // own svg element, so only path elements are given here.
            builder.AddComponentParameter(1, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
            builder.AddComponentParameter(2, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none; width:290px; height:48.5px; line-height:initial;");
            builder.AddComponentParameter(3, "Variant", Variant.Filled);
            builder.AddComponentParameter(4, "DropShadow", false);
            builder.AddComponentParameter(5, "Color", Color.Error);
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddComponentParameter(7, "Disabled", IsDisabled);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, ButtonText)));
            builder.CloseComponent();
        }

        [Inject]
        ILanguageContainerService localizer { get; set; }
        [Parameter]
        public string? ButtonText { get; set; } = "Button";

        [Parameter]
        public EventCallback OnClick { get; set; }

        /// <summary>
        /// This value is read on every render, so when the parent toggles it, the button is enabled
        /// or disabled on its next render.
        /// </summary>
        [Parameter]
        public bool IsDisabled { get; set; } = false;

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
