/*
 * Shows a yes/no confirmation dialog whose message comes from the ContentText parameter and
 * reports the answer to the opener as a boolean. During initialization the component is registered
 * with the localizer. The layout is built by hand as a MudDialog with one content block and a row
 * of two buttons. Both buttons end the dialog normally through the cascaded dialog instance, with
 * false for No and true for Yes.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Portal.Components.Buttons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Components.PopUp;

public class RegistryPopUpComponent : ComponentBase
{
    #region Parameters

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    [Parameter]
    public string ContentText { get; set; }

    #endregion Parameters

    #region Properties

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    #endregion Properties

    protected override void OnInitialized()
    {
        localizer.InitLocalizedComponent(this);
        base.OnInitialized();
    }

    private async Task No()
    {
        // Closes rather than cancels, so the caller gets a non-canceled result with false as its
        // data and must read that value to tell No from Yes.
        MudDialog.Close(false);
    }

    private async Task Yes()
    {
        MudDialog.Close(true);
    }

    #region Layout

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddComponentParameter(1, "Style", "border-radius: 8px;");
        builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudItem>(3);
            content.AddComponentParameter(4, "Style", "min-height:60px");
            content.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(6);
                // ContentText is cast to MarkupString, so a caller can pass HTML and it is
                // rendered as markup, not escaped.
                item.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, (MarkupString)ContentText)));
                item.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddAttribute(9, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudStack>(10);
            actions.AddComponentParameter(11, "Style", "padding: 24px 32px;");
            actions.AddComponentParameter(12, "Row", true);
            actions.AddComponentParameter(13, "Justify", Justify.SpaceBetween);
            // Both choices use the same primary button style. SpaceBetween places No at the left
            // edge and Yes at the right.
            actions.AddAttribute(14, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<PrimaryButton>(15);
                buttons.AddComponentParameter(16, "ButtonText", localizer.Keys["Common:No"]);
                buttons.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, No));
                buttons.CloseComponent();

                buttons.OpenComponent<PrimaryButton>(19);
                buttons.AddComponentParameter(20, "ButtonText", localizer.Keys["Common:Yes"]);
                buttons.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, Yes));
                buttons.CloseComponent();
            }));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion Layout
}
