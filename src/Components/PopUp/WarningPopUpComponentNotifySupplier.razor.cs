/*
 * Shows a MudBlazor dialog that lists recipient email addresses beneath a caller-supplied message,
 * and returns the user's decision through the cascaded dialog instance. The content area renders
 * the message followed by " :", then one dense list item for each entry in Emails, each with the
 * same inline SVG icon. Cancel yields a cancelled dialog result, and Continue closes with data
 * true. OnInitialized hooks the component into the localizer, whose keys supply the button labels
 * on each render.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Portal.Components.Buttons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Collections.Generic;

namespace VeldaBex.Portal.Components.PopUp
{
    public class WarningPopUpComponentNotifySupplier : ComponentBase
    {
        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }
        [Parameter]
        public string ContentText { get; set; }
        /// <summary>
        /// Must be non-null by the time the dialog content renders, because the list loop
        /// enumerates it directly; an empty list renders a list with no items.
        /// </summary>
        [Parameter]
        public List<string> Emails { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// SVG path markup passed to each list item's Icon parameter; MudBlazor icon parameters
        /// take raw SVG content like this instead of a URL.
        /// </summary>
        private const string EmailIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M22 6c0-1.1-.9-2-2-2H4c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6zm-2 0l-8 4.99L4 6h16zm0 12H4V8l8 5 8-5v10z\"/>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The divider is emitted as a sibling placed before the dialog in this component's
            // output, not inside it.
            builder.OpenComponent<MudDivider>(0);
            builder.CloseComponent();
            builder.OpenComponent<MudBlazor.MudDialog>(1);
            builder.AddComponentParameter(2, "Style", "border-radius: 8px;");
            builder.AddAttribute(3, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudItem>(4);
                content.AddComponentParameter(5, "Style", "min-height:60px");
                content.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(7);
                    item.AddAttribute(8, "ChildContent", (RenderFragment)(text =>
                    {
                        // The message and the trailing " :" are two separate text frames inside
                        // one MudText, so the colon follows the message directly; for example,
                        // "Notify these suppliers" shows as "Notify these suppliers :".
                        text.AddContent(9, ContentText);
                        text.AddContent(10, " :");
                    }));
                    item.CloseComponent();
                }));
                content.CloseComponent();
                content.OpenComponent<MudItem>(11);
                content.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudList<string>>(13);
                    item.AddComponentParameter(15, "Style", "font-weight:600;");
                    item.AddAttribute(16, "ChildContent", (RenderFragment)(list =>
                    {
                        // Every item reuses sequence numbers 17 to 21, which Blazor accepts inside
                        // a loop. Without keys it matches items by position, so reordering Emails
                        // rewrites existing items rather than moving them.
                        foreach (string email in Emails)
                        {
                            list.OpenComponent<MudListItem<string>>(17);
                            list.AddComponentParameter(18, "Dense", true);
                            list.AddComponentParameter(19, "Style", "font-weight:600;");
                            list.AddComponentParameter(20, "Text", email);
                            list.AddComponentParameter(21, "Icon", EmailIcon);
                            list.CloseComponent();
                        }
                    }));
                    item.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(22, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudStack>(23);
                actions.AddComponentParameter(24, "Style", "padding: 24px 32px; width:100%;");
                actions.AddComponentParameter(25, "Row", true);
                actions.AddComponentParameter(26, "AlignItems", AlignItems.Center);
                actions.AddComponentParameter(27, "Justify", Justify.SpaceBetween);
                actions.AddAttribute(28, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<NewBackAndCancelButton>(29);
                    buttons.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, Cancel));
                    // Labels are looked up by key on each render, so they follow the current
                    // language once OnInitialized has registered the component.
                    buttons.AddComponentParameter(31, "ButtonText", localizer.Keys["Common:Cancel"]);
                    buttons.CloseComponent();
                    buttons.OpenComponent<PrimaryButton>(32);
                    buttons.AddComponentParameter(33, "ButtonText", localizer.Keys["Common:Continue"]);
                    buttons.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this, Continue));
                    buttons.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            localizer!.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        private void Continue()
        {
            // Closing with data true lets the opener tell Continue apart from the cancelled path
            // above.
            MudDialog.Close(true);
        }
    }
}
