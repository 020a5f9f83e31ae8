/*
 * Renders a filled, primary-colour MudButton with a fixed size, a start icon and the ButtonText
 * caption, and passes its clicks on to the parent through OnClick. BuildRenderTree builds the
 * button by hand. The private Click handler awaits the parent's callback and then asks for a
 * re-render.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Buttons
{
    public class AddNewButton : ComponentBase
    {
        [Inject] ILanguageContainerService localizer { get; set; }

        [Parameter] public EventCallback OnClick { get; set; }
        [Parameter] public string ButtonText { get; set; } = "Button";

        protected override void OnInitialized()
        => base.OnInitialized();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>");
            builder.AddComponentParameter(2, "IconSize", Size.Small);
            builder.AddComponentParameter(3, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none; width:290px; height:48.5px; line-height:initial;");
            builder.AddComponentParameter(4, "Variant", Variant.Filled);
            builder.AddComponentParameter(5, "DropShadow", false);
            builder.AddComponentParameter(6, "Color", Color.Primary);
            // MudButton's OnClick expects a callback that takes MouseEventArgs, so the
            // argument-less Click is wrapped in a typed callback bound to this component, and the
            // event args are dropped.
            builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(9, ButtonText)));
            builder.CloseComponent();
        }

        private async Task Click()
        {
            await OnClick.InvokeAsync();
            // Runs only after the parent's handler has finished, so this component re-renders once
            // that handler's work is done.
            StateHasChanged();
        }
    }
}
