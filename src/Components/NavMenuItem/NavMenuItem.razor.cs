/*
 * Code-behind for a navigation menu entry that takes its text, icon, target address and
 * open/new-tab flags from its parent, and can open the target in a new browser tab through
 * JavaScript interop.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace VeldaBex.Portal.Components.NavMenuItem;

public partial class NavMenuItem
{
    [Parameter]
    public string Text { get; set; } = "MENUTEXT";
    
    [Parameter]
    public string MenuIcon { get; set; } = string.Empty;

    [Parameter]
    public string GoTo { get; set; } = string.Empty;

    [Parameter]
    public bool IsOpen { get; set; }

    [Parameter]
    public bool ToNewTab { get; set; }

    private void NavigateToNewTab()
    {
        // Calls the browser's window.open with GoTo, and the "_blank" target asks for a new tab or
        // window.
        JSRuntime.InvokeVoidAsync("open", GoTo, "_blank");
    }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }
}
