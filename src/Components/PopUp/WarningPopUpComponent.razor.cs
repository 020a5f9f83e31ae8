/*
 * Renders a MudBlazor dialog that shows a caller-supplied message with localized Cancel and
 * Continue buttons, and reports the user's choice back through the cascaded dialog instance. The
 * opener gets a cancelled result from Cancel, or a result whose data is true from Continue.
 * OnInitialized registers the component with the localizer, and the button labels are read from it
 * on every render.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Portal.Components.Buttons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.PopUp
{
    public class WarningPopUpComponent : ComponentBase
    {
        /// <summary>
        /// Supplied by MudBlazor when this component is shown as dialog content; both Cancel and
        /// Continue rely on it being set.
        /// </summary>
        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }
        [Parameter]
        public string ContentText { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// The tree is built by hand, so each sequence number stays a fixed constant per call site;
        /// this lets Blazor's diffing match frames across renders, and new frames need fresh
        /// constant numbers rather than computed ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "Style", "border-radius: 8px;");
            builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudItem>(3);
                content.AddComponentParameter(4, "Style", "min-height:60px");
                content.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(6);
                    item.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, ContentText)));
                    item.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(9, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudStack>(10);
                actions.AddComponentParameter(11, "Style", "padding: 24px 32px; width:100%;");
                actions.AddComponentParameter(12, "Row", true);
                actions.AddComponentParameter(13, "AlignItems", AlignItems.Center);
                actions.AddComponentParameter(14, "Justify", Justify.SpaceBetween);
                actions.AddAttribute(15, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<NewBackAndCancelButton>(16);
                    // The callback's receiver is this component, so a click also re-renders it
                    // after the handler runs.
                    buttons.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, Cancel));
                    buttons.AddComponentParameter(18, "ButtonText", localizer.Keys["Common:Cancel"]);
                    buttons.CloseComponent();
                    buttons.OpenComponent<PrimaryButton>(19);
                    buttons.AddComponentParameter(20, "ButtonText", localizer.Keys["Common:Continue"]);
                    buttons.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, Continue));
                    buttons.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Lets the localization library track this component, so the Keys lookups made while
            // rendering use the current language.
            localizer!.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        private void Continue()
        {
            MudDialog.Close(true);
        }
    }
}
