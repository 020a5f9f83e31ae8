/*
 * Wraps a filled MudButton without drop shadow, giving it the backandcancelbutton class and an
 * inline style that fixes it at 290 by 48.5 pixels, with ButtonText as its content. A click is
 * wired to Click, which awaits the parent's OnClick and then re-renders this button.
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
    public class NewBackAndCancelButton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none;  width:290px; height:48.5px; line-height:initial;");
            builder.AddComponentParameter(2, "Variant", Variant.Filled);
            builder.AddComponentParameter(3, "DropShadow", false);
            builder.AddComponentParameter(4, "Class", "backandcancelbutton");
            builder.AddComponentParameter(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            // ChildContent is a RenderFragment written into its own builder, so its sequence
            // number 7 is counted apart from the outer ones and only has to stay constant inside
            // this lambda for the diff to match the text between renders.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, ButtonText)));
            builder.CloseComponent();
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
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
