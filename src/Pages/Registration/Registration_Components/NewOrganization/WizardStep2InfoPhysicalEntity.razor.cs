using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;

/// <summary>
/// Step 2 for a natural person: the person's own name, e-mail and telephone, and the contact
/// e-mails, in the form of the legal entity's step.
/// </summary>
public partial class WizardStep2InfoPhysicalEntity
{
    [Parameter] public RegistrationViewModel RegistrationViewModel { get; set; }

    [Parameter] public EventCallback ToOrgRegistration { get; set; }

    [Inject] private ILanguageContainerService localizer { get; set; }

    private string _textValue = string.Empty;
    private bool _isEmailValid = true;
    private bool _success;
    private string[] _errors = { };
    private MudForm _form;

    protected override void OnInitialized()
    {
        localizer.InitLocalizedComponent(this);
        base.OnInitialized();
    }

    private void RemoveFromList(MudChip<string> chip) => RegistrationViewModel.RemoveFromList(chip.Text);

    private void AddEmailTolist(string value) => _isEmailValid = RegistrationViewModel.AddTolist(value);

    /// <summary>Moves on when the person's fields are filled, one contact e-mail is listed and the form is valid.</summary>
    private async Task NextPage()
    {
        await _form.Validate();
        if (_form.IsValid && RegistrationViewModel.EmailAccountForInvitation.Count > 0)
        {
            RegistrationViewModel.WizardStep = 3;
            await ToOrgRegistration.InvokeAsync();
        }
    }

    private async Task Back()
    {
        RegistrationViewModel.WizardStep = 1;
        await ToOrgRegistration.InvokeAsync();
    }
}
