using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;

namespace Application.ViewModels.RegistrationViewModel;

/// <summary>The wizard in which a user joins a registered company.</summary>
public class UserRegistrationViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IRegistrationService _registrationService;

    public UserRegistrationViewModel(ISettingsService settingsService, IRegistrationService registrationService)
    {
        _settingsService = settingsService;
        _registrationService = registrationService;
    }

    public int WizardStep { get; set; } = 1;
    public bool NavigateToSuccess { get; set; }

    /// <summary>Puts the model at the start of the user wizard.</summary>
    public void UserSelection()
    {
        WizardStep = 1;
        NavigateToSuccess = false;
    }
}
