/*
 * Renders an outlined MudButton in the Primary colour, without drop shadow, labelled with
 * ButtonText. Unlike the filled buttons here, its inline style sets only the padding, the text
 * transform and a 290px width, so the height is left to MudBlazor. IsDisabled maps to Disabled,
 * and clicks run Click, which awaits the parent's OnClick and then re-renders.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Buttons
{
    public class PrimaryButtonOutlined : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            // text-transform: none keeps ButtonText in the case it was given, instead of
            // MudBlazor's default upper case.
            builder.AddComponentParameter(1, "Style", "padding: 12px 16px 12px 16px; text-transform: none; width:290px;");
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "DropShadow", false);
            builder.AddComponentParameter(4, "Color", Color.Primary);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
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
        /// An exception from OnClick skips the re-render.
        /// </summary>
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
