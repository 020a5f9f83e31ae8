/*
 * Secondary button that awaits the parent's OnClick callback when clicked and then re-renders,
 * showing "Button" unless the parent sets ButtonText.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Buttons;

public partial class SecondaryButton
{
    [Parameter]
    public EventCallback OnClick { get; set; }
    [Inject] private ILanguageContainerService localizer { get; set; }
    protected override void OnInitialized()
    {
        base.OnInitialized();
    }
    [Parameter]
    public string ButtonText { get; set; } = "Button";

    /// <summary>
    /// The re-render waits for the parent's handler, so state it changes is shown.
    /// </summary>
    private async Task Click()
    {
        await OnClick.InvokeAsync();
        
        StateHasChanged();
    }
}
