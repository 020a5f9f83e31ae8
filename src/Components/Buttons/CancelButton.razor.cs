/*
 * Renders a 260px div with the cancelButton class that wraps an anchor showing the caption, and
 * invokes the parent's OnCancel callback on click. The caption comes from the ButtonText
 * parameter. When that is null, empty or whitespace, it comes from the localized Common:Cancel
 * key, looked up once during initialization.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VeldaBex.Portal.Components.Buttons
{
    public class CancelButton : ComponentBase
    {
        [Inject] ILanguageContainerService localizer { get; set; }
        [Parameter] public EventCallback OnCancel { get; set; }
        [Parameter] public string ButtonText { get; set; }

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            // The fallback is applied only in OnInitialized, so a ButtonText that the parent
            // empties on a later render is not replaced again.
            if (string.IsNullOrWhiteSpace(ButtonText))
            {
                ButtonText = localizer.Keys["Common:Cancel"];
            }
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(2, "class", "cancelButton");
            builder.AddAttribute(3, "style", "width:260px;");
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
