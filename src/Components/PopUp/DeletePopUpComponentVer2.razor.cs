/*
 * Renders the same confirmation dialog as DeletePopUpComponent: ContentText in the dialog body, a
 * cancel button wired to MudDialog.Cancel and a continue button wired to MudDialog.Close(true).
 * Only the cancel button's label differs, since it is looked up under a DeletePopUpComponent key
 * rather than a Common key. The MudDialogInstance is cascaded by the dialog host, so the component
 * has to be opened through the MudBlazor dialog service.
 */
using AKSoftware.Localization.MultiLanguages.Blazor.Localizer;
using AKSoftware.Localization.MultiLanguages;
using VeldaBex.Portal.Components.Buttons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.PopUp;

public class DeletePopUpComponentVer2 : ComponentBase
{
    [Inject]
    ILanguageContainerService localizer { get; set; }

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    [Parameter]
    public string ContentText { get; set; }

    void Cancel() => MudDialog.Cancel();

    /// <summary>
    /// Passing true as the result lets the caller treat a result that was not canceled as
    /// confirmation.
    /// </summary>
    void Continue() => MudDialog.Close(true);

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
            actions.AddComponentParameter(13, "Spacing", 3);
            actions.AddAttribute(14, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<NewBackAndCancelButton>(15);
                stack.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, Cancel));
                // The label comes from a component-specific key, so each supported language needs
                // a DeletePopUpComponent:Cancel entry alongside Common:Continue.
                stack.AddComponentParameter(17, "ButtonText", localizer.Keys["DeletePopUpComponent:Cancel"]);
                stack.CloseComponent();
                // Whitespace between the two buttons, added as raw markup and given sequence 18 so
                // the numbers stay in source order between 15 and 19.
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
