/*
 * Renders a 290px div with the cancelButtonGray class that shows the caption directly, calls the
 * parent's OnCancel callback when clicked, and then re-renders. When ButtonText arrives null,
 * empty or whitespace, OnInitialized substitutes the localized Common:Cancel2 text, so any
 * non-blank caption passed by the parent wins.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VeldaBex.Portal.Components.Buttons
{
    public class CancelButtonGray : ComponentBase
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
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(2, "class", "cancelButtonGray");
            builder.AddAttribute(3, "style", "width:290px;");
            builder.AddContent(4, ButtonText);
            builder.CloseElement();
        }

        private async Task Cancel()
        {
            await OnCancel.InvokeAsync();
            // Re-renders only after the parent's OnCancel handler has finished.
            StateHasChanged();
        }
    }
}
