/*
 * Renders a confirmation dialog that shows ContentText above a row of two localized buttons, and
 * reports the user's choice to the enclosing MudBlazor dialog. BuildRenderTree puts the message in
 * the dialog's DialogContent slot and the buttons in its DialogActions slot. Each button's OnClick
 * is bound to Cancel or Continue, and both act on the cascaded MudDialogInstance, so the component
 * has to be opened through the MudBlazor dialog service.
 */
using AKSoftware.Localization.MultiLanguages.Blazor.Localizer;
using AKSoftware.Localization.MultiLanguages;
using VeldaBex.Portal.Components.Buttons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.PopUp
{
    public class DeletePopUpComponent : ComponentBase
    {
        [Inject]
        ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Supplied by the dialog host; Cancel and Continue both dereference it, so the buttons
        /// only work when the component is shown as a dialog.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public string ContentText { get; set; }

        void Cancel() => MudDialog.Cancel();

        /// <summary>
        /// Closes with data true, so the opener can tell confirmation apart from the canceled
        /// result that Cancel produces.
        /// </summary>
        void Continue() => MudDialog.Close(true);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 21 are fixed constants, one per source position, which
            // Blazor's diffing uses to match frames between renders; they must stay unique and
            // unchanged when code is edited or moved.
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
                actions.AddComponentParameter(13, "Spacing", 3);
                actions.AddAttribute(14, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<NewBackAndCancelButton>(15);
                    stack.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, Cancel));
                    stack.AddComponentParameter(17, "ButtonText", localizer.Keys["Common:Cancel"]);
                    stack.CloseComponent();
                    stack.AddMarkupContent(18, "\r\n            ");
                    stack.OpenComponent<PrimaryButton>(19);
                    stack.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, Continue));
                    stack.AddComponentParameter(21, "ButtonText", localizer.Keys["Common:Continue"]);
                    stack.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
