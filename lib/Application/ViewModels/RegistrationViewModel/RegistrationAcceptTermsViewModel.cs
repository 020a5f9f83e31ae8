using SDK.Interfaces.Settings;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.RegistrationViewModel;

/// <summary>The terms page in front of the registration wizards, and which wizard was chosen there.</summary>
public class RegistrationAcceptTermsViewModel
{
    private readonly ISettingsService _settingsService;

    public RegistrationAcceptTermsViewModel(ISettingsService settingsService) => _settingsService = settingsService;

    public bool AcceptTermOfUse { get; set; }
    public bool OrganizationRegistration { get; set; }
    public bool UserRegistration { get; set; }
    public List<InfoNewAdminDto> Terms { get; set; } = new();

    public async Task Initialize()
    {
        Terms = await _settingsService.GetTermsAndConditionsAsync() ?? new();
    }
}
