/*
 * Renders a fixed-width div styled by the ghostButtonBack class that shows ButtonText. Clicks go
 * to the parent's OnClick callback, after which the component re-renders itself.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VeldaBex.Portal.Components.Buttons
{
    public class BackButton : ComponentBase
    {
        [Inject] ILanguageContainerService localizer { get; set; }
        [Parameter] public EventCallback OnClick { get; set; }
        [Parameter] public string ButtonText { get; set; } = "Button";

        protected override void OnInitialized()
        => base.OnInitialized();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "Class", "ghostButtonBack");
            builder.AddAttribute(2, "style", "width:290px;");
            // Binding the lowercase onclick attribute to an EventCallback makes Blazor attach a
            // DOM click handler. Click ignores the MouseEventArgs it is given.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddContent(4, ButtonText);
            builder.CloseElement();
        }

        private async Task Click()
        {
            await OnClick.InvokeAsync();
            StateHasChanged();
        }
    }
}
