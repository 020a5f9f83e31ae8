/*
 * Renders one supplier registry as a card and hands that registry to the parent through a callback
 * when the card is activated; localization is attached after the first render, which then triggers
 * a rerender.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using System.Security.Claims;

namespace VeldaBex.Portal.Components.Registries;

public partial class RegistryCardComponent : ComponentBase
{
    [Parameter]
    public SupplierRegistryDto SelectedSupplierRegistry { get; set; }

    [Parameter]
    public EventCallback<SupplierRegistryDto> Onclick { get; set; }

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Runs only on the first render; StateHasChanged then forces another render so
            // localized text shows.
            localizer.InitLocalizedComponent(this);
            this.StateHasChanged();
        }
    }

    private async Task NavigateToSelectedRegistry()
    {
        // The parent receives the bound registry itself.
        await Onclick.InvokeAsync(SelectedSupplierRegistry);
    }
}
