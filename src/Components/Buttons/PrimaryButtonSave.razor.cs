/*
 * Renders a filled MudButton in the Primary colour whose StartIcon is an inline SVG path string
 * and whose label is ButtonText, with no drop shadow and an inline size of 290 by 48.5 pixels. The
 * Disabled parameter mirrors IsDisabled, and a click invokes Click, which awaits the parent's
 * OnClick before asking this component to re-render.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Buttons
{
    public class PrimaryButtonSave : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            // StartIcon expects the inner markup of an svg element, so the string is a pair of
            // path elements rather than a file name.
            builder.AddComponentParameter(1, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
            builder.AddComponentParameter(2, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none; width:290px; height:48.5px; line-height:initial;");
            builder.AddComponentParameter(3, "Variant", Variant.Filled);
            builder.AddComponentParameter(4, "DropShadow", false);
            builder.AddComponentParameter(5, "Color", Color.Primary);
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            // This is evaluated on each render, so when a parent changes IsDisabled it takes
            // effect at the next render.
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
        private async Task Click()
        {
            await OnClick.InvokeAsync();
            this.StateHasChanged();
        }
    }
}
