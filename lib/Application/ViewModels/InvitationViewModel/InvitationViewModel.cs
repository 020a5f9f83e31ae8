/*
 * Runs registration from an invitation link. InitializeModel finds the invited organisation by
 * reference code. CheckConsentAndContinue, called after consent, loads the invitation's
 * administrator and CPV codes and the lists for the form. CompleteRegistration registers the
 * organisation and returns its creation response. Afterwards the caller saves the CPV codes and
 * assigns the chosen profile for the new organisation id, calling
 * FillAssignProfileToOrganizationDto before CreateCompanyProfile. Every step after InitializeModel
 * depends on ReferenceCode having been found.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using Application.Services.Common;
using AutoMapper;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.InvitationViewModel;

/// <summary>An invited company opens its invitation link, accepts the consent, confirms its data and registers.</summary>
public class InvitationViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IRegistrationService _registrationService;
    private readonly ICpvService _cpvService;
    private readonly IUserService _userService;
    private readonly IOrganizationService _organizationService;
    private readonly ICompanyProfilesService _companyProfilesService;
    /// <summary>
    /// Set by FillAssignProfileToOrganizationDto and sent by CreateCompanyProfile.
    /// </summary>
    private AssignProfileToOrganizationDto _assignProfileToOrganizationDto;
    private List<LanguageDto> _languages = new();
    private List<TimezoneDto> _timezones = new();
    private List<CurrencyDto> _currencies = new();
    private List<CountryDto> _countries = new();

    public InvitationViewModel(ISettingsService settingsService, IMapper mapper, IRegistrationService registrationService, ICpvService cpvService,
        IUserService userService, IOrganizationService organizationService, ICompanyProfilesService companyProfilesService, ApiOptions apiOptions)
    {
        _settingsService = settingsService;
        _registrationService = registrationService;
        _cpvService = cpvService;
        _userService = userService;
        _organizationService = organizationService;
        _companyProfilesService = companyProfilesService;
    }

    /// <summary>The reference code of the invitation found; null while none is found.</summary>
    public string ReferenceCode { get; private set; }
    public bool AlreadyRegistered { get; set; }
    public bool ConsentAccept { get; set; }

    public OrganizationDto OrganizationDto { get; set; } = new();
    public InvitationAdminDto Admin { get; set; } = new();
    public CountryDto SelectedCountry { get; set; } = new();
    public CompanyProfileDto SelectedCompanyProfile { get; set; }
    public List<CustomerCPVCategoryDto> SelectedCpvCategories { get; set; } = new();

    /// <summary>Finds the invited company by the reference code of its link, and whether it has registered with it already.</summary>
    public async Task InitializeModel(string referenceCode)
    {
        var organization = await _organizationService.GetOrganizationByReferenceCodeAsync(referenceCode);
        // An unknown code leaves ReferenceCode null and AlreadyRegistered false.
        if (organization is null) return;
        OrganizationDto = organization;
        ReferenceCode = referenceCode;
        AlreadyRegistered = await _registrationService.IsInvitationRegisteredAsync(referenceCode);
    }

    /// <summary>After the consent: the administrator and CPV codes of the invitation, and the lists the company's data is picked from.</summary>
    public async Task CheckConsentAndContinue()
    {
        // No administrator on record gives an empty one, ready to be filled in on the form.
        Admin = await _userService.GetInvitationAdminAsync(ReferenceCode) ?? new();
        // CPV names come in the UI culture's two-letter language.
        SelectedCpvCategories = await _cpvService.GetInvitationCpvCategoriesAsync(ReferenceCode, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        _languages = await _settingsService.GetLanguagesAsync();
        _timezones = await _settingsService.GetTimezonesAsync();
        _currencies = await _settingsService.GetCurrenciesAsync();
        _countries = await _settingsService.GetCountriesAsync();
        // Needs OrganizationDto.Country to be set. Its id is matched to the loaded list object,
        // and an empty country is used when there is no match.
        SelectedCountry = _countries.FirstOrDefault(c => c.Id == OrganizationDto.Country.Id) ?? new();
    }

    public async Task<List<CompanyProfileDto>> GetCompanyProfileListAsync() => await _companyProfilesService.GetCompanyProfilesAsync();

    /// <summary>Adds a contact e-mail; false when it is not an e-mail address.</summary>
    public bool AddTolist(string value)
    {
        // False lets the page show an error. Duplicates are not checked, and the value is trimmed
        // only when stored.
        if (string.IsNullOrWhiteSpace(value) || !new EmailAddressAttribute().IsValid(value)) return false;
        OrganizationDto.Rfxs.Add(value.Trim());
        return true;
    }

    public void RemoveFromList(string email) => OrganizationDto.Rfxs.Remove(email);

    public Task<IEnumerable<LanguageDto>> SearchLang(string value, CancellationToken token) => Task.FromResult(Search(_languages, l => l.Name, value));

    public Task<IEnumerable<TimezoneDto>> SearchTimez(string value, CancellationToken token) => Task.FromResult(Search(_timezones, t => t.Name, value));

    public Task<IEnumerable<CurrencyDto>> SearchCurrency(string value, CancellationToken token) => Task.FromResult(Search(_currencies, c => c.Name, value));

    public Task<IEnumerable<CountryDto>> SearchCountries(string value, CancellationToken token) => Task.FromResult(Search(_countries, c => c.Name, value));

    private static IEnumerable<T> Search<T>(List<T> list, Func<T, string> name, string value)
        => string.IsNullOrEmpty(value) ? list : list.Where(x => name(x).Contains(value, StringComparison.InvariantCultureIgnoreCase));

    /// <summary>Registers the company as confirmed, with its administrator, through its invitation.</summary>
    public async Task<OrganizationCreationResponseDto> CompleteRegistration()
    {
        // The country picked on the form replaces the invited organisation's country before
        // registering.
        OrganizationDto.Country = SelectedCountry;
        var registration = new OrganizationRegistrationDto
        {
            Organization = OrganizationDto,
            Admin = new MiniViewUserDto { FirstName = Admin.FirstName, LastName = Admin.LastName, Email = Admin.Email, Address = Admin.Address },
        };
        try
        {
            // The reference code ties the registration to the invitation it came from.
            return await _registrationService.RegisterInvitedOrganizationAsync(ReferenceCode, registration);
        }
        catch (HttpRequestException)
        {
            // An HTTP failure returns an empty response instead of throwing; other exceptions
            // propagate.
            return new OrganizationCreationResponseDto();
        }
    }

    public async Task SaveCpv(int organizationId)
        => await _cpvService.SaveRegistrationCpvCategoriesAsync(organizationId, SelectedCpvCategories.Select(c => c.CpvCode).ToList());

    public Task FillAssignProfileToOrganizationDto(int organizationId)
    {
        // Needs a chosen SelectedCompanyProfile, since its ProfileCode is read here.
        _assignProfileToOrganizationDto = new AssignProfileToOrganizationDto { OrganizationId = organizationId, ProfileCode = SelectedCompanyProfile.ProfileCode };
        return Task.CompletedTask;
    }

    /// <summary>Gives the new organisation the company profile chosen in the summary.</summary>
    public async Task CreateCompanyProfile() => await _companyProfilesService.AssignProfileToOrganizationAsync(_assignProfileToOrganizationDto);
}
