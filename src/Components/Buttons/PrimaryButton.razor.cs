/*
 * Renders a filled MudButton in the Primary colour with no drop shadow, labelled with ButtonText
 * and sized by inline style. IsDisabled feeds its Disabled parameter, and clicks run Click, which
 * awaits the parent's OnClick and then re-renders the button.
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
    public class PrimaryButton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            // The style sets both width:-webkit-fill-available and width:290px, and because 290px
            // is the later declaration it is the width browsers apply.
            builder.AddComponentParameter(1, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none; width:290px; height:48.5px; line-height:initial;");
            builder.AddComponentParameter(2, "Variant", Variant.Filled);
            builder.AddComponentParameter(3, "DropShadow", false);
            builder.AddComponentParameter(4, "Color", Color.Primary);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddComponentParameter(6, "Disabled", IsDisabled);
            // The lambda writes into a separate builder for the child content, so its sequence
            // number 8 is counted apart from the outer ones.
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
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
