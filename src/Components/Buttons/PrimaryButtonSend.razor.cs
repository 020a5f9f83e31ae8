/*
 * Button whose click awaits the parent's OnClick callback and then re-renders; the parent supplies
 * the label and the disabled state.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Buttons;

public partial class PrimaryButtonSend
{
    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter] public bool IsDisabled { get; set; }
    [Inject] private ILanguageContainerService localizer { get; set; }
    protected override void OnInitialized()
    {
        base.OnInitialized();
    }
    [Parameter]
    public string ButtonText { get; set; } = "Button";

    /// <summary>
    /// StateHasChanged runs only after the awaited callback completes.
    /// </summary>
    private async Task Click()
    {
        await OnClick.InvokeAsync();
        StateHasChanged();
    }
}
