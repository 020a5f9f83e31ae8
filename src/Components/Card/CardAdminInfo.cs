/*
 * Renders a white, rounded box with a header line and a number below it. Flexbox spreads the two
 * texts across the box's fixed height. During initialization the component is registered with the
 * injected localization service before the base implementation runs.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.Card
{
    public class CardAdminInfo : ComponentBase
    {
        [Inject]
        private ILanguageContainerService localizer { get; set; }

        [Parameter]
        public string CardHeaderText { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 100 when the parent does not bind a value.
        /// </summary>
        [Parameter]
        public int CardCount { get; set; } = 100;

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);

            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // justify-content: space-between pushes the header to the top and the count to the
            // bottom of the fixed 185px height.
            builder.AddAttribute(1, "style", "width: 260px; height: 185px; background-color:white;  border-radius:8px; display: flex; flex-direction: column; justify-content: space-between; padding: 10px; box-shadow: 2px 2px  rgb(0 0 0 / 10%)");
            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Style", "font-size:21px; font-weight:500; margin-bottom: 10px;");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(5, CardHeaderText);
            }));
            builder.CloseComponent();
            builder.OpenComponent<MudText>(7);
            builder.AddComponentParameter(8, "Style", "height:fit-content;  font-size:19px; font-weight:400; margin-top: 10px;");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(textBuilder =>
            {
                // AddContent formats the int as text.
                textBuilder.AddContent(10, CardCount);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

}
