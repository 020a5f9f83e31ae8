/*
 * Save button that awaits the parent's OnSave callback on click, then re-renders; it shows a fixed
 * Greek label unless ButtonText is set.
 */
using Microsoft.AspNetCore.Components;

namespace VeldaBex.Portal.Components.Buttons;

public partial class SaveButton
{
    [Parameter]
    public EventCallback OnSave { get; set; }

    [Parameter]
    public string ButtonText { get; set; } = "Αποθήκευση";
    
    private async Task Save()
    {
        await OnSave.InvokeAsync();
        StateHasChanged();
    }
}
