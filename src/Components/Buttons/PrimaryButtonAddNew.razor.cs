/*
 * Renders a filled, Primary-coloured MudButton with an SVG path string as its StartIcon, no drop
 * shadow, a 290 by 48.5 pixel inline size and ButtonText as its label. IsDisabled drives the
 * Disabled parameter, and clicks pass through Click, which awaits the parent's OnClick and then
 * re-renders.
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
    public class PrimaryButtonAddNew : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            // The icon string holds only SVG path elements, which MudBlazor places inside its own
            // svg element.
            builder.AddComponentParameter(1, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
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

        /// <summary>
        /// This defaults to false, so the button is clickable unless the parent passes true.
        /// </summary>
        [Parameter]
        public bool IsDisabled { get; set; } = false;

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
        /// <summary>
        /// The callback is awaited first, so the re-render comes after any state the parent changed
        /// in its handler.
        /// </summary>
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
