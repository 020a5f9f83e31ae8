/*
 * Renders a filled, Primary-coloured MudButton with an inline SVG path string as its StartIcon,
 * ButtonText as its content, no drop shadow and a 290 by 48.5 pixel inline size. Clicks reach
 * Click only while IsDisabled is false, and Click awaits the parent's OnClick and then calls
 * StateHasChanged so this button re-renders.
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
    public class PrimaryButtonSearch : ComponentBase
    {
        /// <summary>
        /// Each sequence number is a fixed literal, because the renderer's diff relies on every
        /// number naming the same position across renders, so they must not be computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
            builder.AddComponentParameter(2, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none; width:290px; height:48.5px; line-height:initial;");
            builder.AddComponentParameter(3, "Variant", Variant.Filled);
            builder.AddComponentParameter(4, "DropShadow", false);
            builder.AddComponentParameter(5, "Color", Color.Primary);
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

        [Parameter]
        public bool IsDisabled { get; set; } = false;

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
        /// <summary>
        /// When OnClick is unbound, InvokeAsync completes at once and only the re-render happens.
        /// </summary>
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
