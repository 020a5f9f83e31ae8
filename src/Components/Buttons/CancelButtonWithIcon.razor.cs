/*
 * Renders a 290px div with the cancelButtonWithIcon class around an anchor holding the caption,
 * and calls the parent's OnCancel callback on click before re-rendering. The caption defaults to
 * the localized Common:Cancel2 text when ButtonText is null or whitespace. The markup built here
 * contains no icon element.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VeldaBex.Portal.Components.Buttons
{
    public class CancelButtonWithIcon : ComponentBase
    {
        [Inject] ILanguageContainerService localizer { get; set; }
        [Parameter] public EventCallback OnCancel { get; set; }
        [Parameter] public string ButtonText { get; set; }

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            if (string.IsNullOrWhiteSpace(ButtonText))
            {
                ButtonText = localizer.Keys["Common:Cancel2"];
            }
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(2, "class", "cancelButtonWithIcon");
            builder.AddAttribute(3, "style", "width:290px;");
            // The anchor has no href, and the click is handled by the enclosing div's onclick.
            builder.OpenElement(4, "a");
            builder.AddContent(5, ButtonText);
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task Cancel()
        {
            await OnCancel.InvokeAsync();
            StateHasChanged();
        }
    }
}
