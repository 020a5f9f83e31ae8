/*
 * Wizard step that gets the shared registration view model from its parent and passes control back
 * through a callback when ContinueToOrgRegistration runs.
 */
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using VeldaBex.Common.Utilities.Enums;
using Microsoft.AspNetCore.Components;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;

public partial class WizardStep2Info : ComponentBase
{
    [Parameter] public RegistrationViewModel RegistrationViewModel { get; set; }

    [Parameter] public EventCallback ToOrgRegistration { get; set; }

    private async Task ContinueToOrgRegistration()
    {
        // If the parent bound no handler, this completes without doing anything.
        await ToOrgRegistration.InvokeAsync();
    }

    protected override void OnInitialized()
    {
        // Sets up localization for this component before base initialization.
        localizer.InitLocalizedComponent(this);
        base.OnInitialized();
    }
}
