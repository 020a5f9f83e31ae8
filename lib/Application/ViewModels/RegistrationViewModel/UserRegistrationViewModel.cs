using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;
using VeldaBex.PortalService.Dtos;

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
    public string CreatedUserUsermane { get; set; }

    public VatCountryDto SelectedVatCountry { get; set; } = new();
    /// <summary>The VAT number of the company the user belongs to.</summary>
    public string OrgVATNumber { get; set; }
    public string ErrorMessage { get; set; }
    /// <summary>The organisations registered under the VAT number.</summary>
    public List<OrganizationDto> CheckVatListOrgs { get; set; }
    /// <summary>The organisation the user joins.</summary>
    public OrganizationDto SelectedOrganization { get; set; }

    public string Firstname { get; set; }
    public string Lastname { get; set; }
    public string Telephone { get; set; }
    public string Email { get; set; }
    public string CompanyDepartment { get; set; }

    /// <summary>Puts the model at the start of the user wizard.</summary>
    public void UserSelection()
    {
        WizardStep = 1;
        NavigateToSuccess = false;
    }

    public async Task<List<VatCountryDto>> GetVatCountriesAsync() => await _settingsService.GetVatCountriesAsync();

    /// <summary>Looks up the organisations registered under the VAT country and number; the only one is taken as chosen.</summary>
    public async Task CheckVat()
    {
        ErrorMessage = null;
        CheckVatListOrgs = null;
        SelectedOrganization = null;
        try
        {
            CheckVatListOrgs = await _registrationService.GetOrganizationsByVatAsync(SelectedVatCountry.Id, OrgVATNumber.Trim());
        }
        catch (HttpRequestException e)
        {
            ErrorMessage = e.Message;
            return;
        }
        if (CheckVatListOrgs.Count == 1) SelectedOrganization = CheckVatListOrgs[0];
    }

    /// <summary>Registers the user as a member of the chosen organisation, pending until its administrator activates it.</summary>
    public async Task<bool> CompleteRegistration()
    {
        var user = new MiniViewUserDto
        {
            OrganizationId = SelectedOrganization.Id,
            FirstName = Firstname,
            LastName = Lastname,
            Email = Email,
            JobTitle = CompanyDepartment ?? string.Empty,
            Address = new AddressDto { Phone1 = Telephone },
        };
        try
        {
            var created = await _registrationService.RegisterUserAsync(user);
            if (created is null) return false;
            CreatedUserUsermane = created.Username;
            return true;
        }
        catch (HttpRequestException)
        {
            return false;
        }
    }
}
