/*
 * Holds the state of a company registration wizard and turns it into back-end calls. Lookup
 * methods supply the choices for each step. GetVatInfoFromAadeAsync and UpdateOrganizationInfo
 * prefill the names and address. CompleteRegistration builds one OrganizationRegistrationDto from
 * the wizard fields and posts it. With the new organisation id, the caller then uses SaveCpv, and
 * FillAssignProfileToOrganizationDto followed by CreateCompanyProfile; that pair must run in that
 * order, because the second reads what the first builds.
 */
using System.ComponentModel.DataAnnotations;
using Application.Services.Common;
using AutoMapper;
using SDK.Interfaces.Aade;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.RegistrationViewModel;

/// <summary>The wizard in which a company registers itself with its administrator.</summary>
public class RegistrationViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IAadeService _aadeService;
    private readonly IRegistrationService _registrationService;
    private readonly ICpvService _cpvService;
    private readonly ICompanyProfilesService _companyProfilesService;
    /// <summary>
    /// Null until FillAssignProfileToOrganizationDto runs; until then CreateCompanyProfile does
    /// nothing.
    /// </summary>
    private AssignProfileToOrganizationDto _assignProfileToOrganizationDto;

    public RegistrationViewModel(ISettingsService settingsService, IAadeService aadeService, IMapper mapper,
        IRegistrationService registrationService, ICpvService cpvService, ICompanyProfilesService companyProfilesService, ApiOptions apiOptions)
    {
        _settingsService = settingsService;
        _aadeService = aadeService;
        _registrationService = registrationService;
        _cpvService = cpvService;
        _companyProfilesService = companyProfilesService;
    }

    /// <summary>
    /// Starts at 1, and OrganizationSelection resets it to 1.
    /// </summary>
    public int WizardStep { get; set; } = 1;
    public bool NavigateToSuccess { get; set; }
    /// <summary>
    /// Set only by a successful CompleteRegistration.
    /// </summary>
    public string CreatedUserUsermane { get; set; }
    /// <summary>
    /// UpdateOrganizationInfo overwrites this with PhysicalPerson or LegalEntity.
    /// </summary>
    public PartyType PartyTypeId { get; set; }

    public VatCountryDto SelectedVatCountry { get; set; } = new();
    public string VATNumber { get; set; }
    public RegistrationNumberTypeDto? SelectedRegistrationNumberTypeDto { get; set; }
    public CompanyProfileDto? SelectedCompanyProfile { get; set; }

    public string TradingName { get; set; }
    public string FullCompanyName { get; set; }
    public string EnglishTradingName { get; set; }
    public string BriefDescription { get; set; }
    public string Telephone1 { get; set; }
    public string Telephone2 { get; set; }
    public string BusinessEmail { get; set; }
    public string Website { get; set; }
    public string AdministratorFirstName { get; set; }
    public string AdministratorLastName { get; set; }
    public string AdministratorEmail { get; set; }
    public string AdministratorCompanyDept { get; set; }
    public string AdministratorTelephone1 { get; set; }
    public string AdministratorTelephone2 { get; set; }
    /// <summary>The organisation's contact e-mails, which receive its RFx invitations.</summary>
    public List<string> EmailAccountForInvitation { get; set; } = new();

    public string Address { get; set; }
    public string ZipCode { get; set; }
    public string City { get; set; }
    public List<CountryDto> CountryList { get; set; } = new();
    public CountryDto SelectedCountry { get; set; } = new();
    public LanguageDto SelectedLanguage { get; set; }
    public TimezoneDto SelectedTimeZone { get; set; }
    public CurrencyDto SelectedCurrency { get; set; }

    /// <summary>
    /// Only the CpvCode of each item is sent, by SaveCpv.
    /// </summary>
    public List<CustomerCPVCategoryDto> SelectedCpvList { get; set; } = new();
    public List<global::Application.ViewModels.CategoryViewModel.CategoryViewModel> SelectedCpvCategories { get; set; } = new();

    /// <summary>Starts the company wizard; a company registers as a supplier that is a legal entity until AADE says otherwise.</summary>
    public void OrganizationSelection()
    {
        WizardStep = 1;
        NavigateToSuccess = false;
        PartyTypeId = PartyType.Supplier;
    }

    public async Task<List<VatCountryDto>> GetVatCountriesAsync() => await _settingsService.GetVatCountriesAsync();

    public async Task<List<CompanyProfileDto>> GetCompanyProfileListAsync() => await _companyProfilesService.GetCompanyProfilesAsync();

    public async Task<List<RegistrationNumberTypeDto>?> GetRegistrationNumberTypes() => await _registrationService.GetRegistrationNumberTypesAsync();

    /// <summary>Asks AADE about the VAT number; AADE knows Greek numbers only, and a failed lookup gives no info.</summary>
    public async Task<AadeVatInfoDto> GetVatInfoFromAadeAsync()
    {
        // Alpha2 is compared exactly, so only the upper-case "GR" triggers a lookup.
        if (SelectedVatCountry.Alpha2 != "GR") return new AadeVatInfoDto();
        try
        {
            // The number is sent exactly as typed; exceptions other than HttpRequestException
            // propagate.
            return await _aadeService.GetCompanyByAfmAsync(VATNumber);
        }
        catch (HttpRequestException)
        {
            return new AadeVatInfoDto();
        }
    }

    /// <summary>Fills the company's names and address from AADE's answer, and whether it is a natural person.</summary>
    public void UpdateOrganizationInfo(AadeVatInfoDto aadeResult)
    {
        // A key missing from info gives null, which clears the matching property instead of
        // keeping its earlier value.
        var info = aadeResult.info;
        FullCompanyName = info.GetValueOrDefault("onomasia");
        TradingName = info.GetValueOrDefault("commer_title");
        // The street and its number are joined by a space and trimmed, so a street without a
        // number carries no trailing space.
        Address = $"{info.GetValueOrDefault("postal_address")} {info.GetValueOrDefault("postal_address_no")}".Trim();
        ZipCode = info.GetValueOrDefault("postal_zip_code");
        City = info.GetValueOrDefault("postal_area_description");
        // Any other value of the flag, including a missing one, gives LegalEntity.
        PartyTypeId = info.GetValueOrDefault("i_ni_flag_descr") == "ΦΠ" ? PartyType.PhysicalPerson : PartyType.LegalEntity;
    }

    /// <summary>
    /// The check uses the VAT country's id together with the typed number.
    /// </summary>
    public async Task<bool> CheckIfVatExistsAsync() => await _registrationService.CheckIfVatExistsAsync(SelectedVatCountry.Id, VATNumber);

    /// <summary>Adds a contact e-mail; false when it is not an e-mail address.</summary>
    public bool AddTolist(string value)
    {
        // Whitespace and invalid addresses are rejected and the list stays unchanged. Duplicates
        // are not checked.
        if (string.IsNullOrWhiteSpace(value) || !new EmailAddressAttribute().IsValid(value)) return false;
        EmailAccountForInvitation.Add(value.Trim());
        return true;
    }

    /// <summary>
    /// Removes the first entry that equals the string exactly.
    /// </summary>
    public void RemoveFromList(string email) => EmailAccountForInvitation.Remove(email);

    /// <summary>
    /// Stores the countries in CountryList instead of returning them.
    /// </summary>
    public async Task GetCountriesAsync() => CountryList = await _settingsService.GetCountriesAsync();

    public async Task<List<LanguageDto>> GetLanguagesAsync() => await _settingsService.GetLanguagesAsync();

    public async Task<List<TimezoneDto>> GetTimezoneAsync() => await _settingsService.GetTimezonesAsync();

    public async Task<List<CurrencyDto>> GetCurrencyAsync() => await _settingsService.GetCurrenciesAsync();

    /// <summary>The CPV step edits SelectedCpvList in place, so the codes picked stay when the user goes back and forth.</summary>
    public Task InitializeCpvPage()
    {
        // Only a null list is replaced, so the codes already picked survive.
        SelectedCpvList ??= new();
        return Task.CompletedTask;
    }

    public async Task<OrganizationCreationResponseDto> CompleteRegistration()
    {
        // Optional text fields become empty strings when null; names, VAT number, address and the
        // selected country, language, timezone and currency are passed as they stand.
        var registration = new OrganizationRegistrationDto
        {
            Organization = new OrganizationDto
            {
                Name = FullCompanyName,
                TradingName = TradingName,
                RegistrationNumber = VATNumber,
                Description = BriefDescription ?? string.Empty,
                VatCountry = SelectedVatCountry,
                Country = SelectedCountry,
                Address = new AddressDto { Street = Address, PostalCode = ZipCode, City = City, Phone1 = Telephone1 ?? string.Empty, Phone2 = Telephone2 ?? string.Empty },
                Language = SelectedLanguage,
                Timezone = SelectedTimeZone,
                Currency = SelectedCurrency,
                Rfxs = EmailAccountForInvitation,
            },
            Admin = new MiniViewUserDto
            {
                FirstName = AdministratorFirstName,
                LastName = AdministratorLastName,
                Email = AdministratorEmail,
                JobTitle = AdministratorCompanyDept ?? string.Empty,
                Address = new AddressDto { Phone1 = AdministratorTelephone1 ?? string.Empty, Phone2 = AdministratorTelephone2 ?? string.Empty },
            },
            EnglishName = EnglishTradingName ?? string.Empty,
            BusinessEmail = BusinessEmail ?? string.Empty,
            Website = Website ?? string.Empty,
            PartyType = PartyTypeId,
            RegistrationNumberType = SelectedRegistrationNumberTypeDto,
        };
        try
        {
            var response = await _registrationService.RegisterOrganizationAsync(registration);
            // A failed response leaves CreatedUserUsermane unchanged.
            if (response.success) CreatedUserUsermane = response.username;
            return response;
        }
        catch (HttpRequestException)
        {
            // An HTTP failure returns a fresh response DTO with default values instead of
            // throwing.
            return new OrganizationCreationResponseDto();
        }
    }

    public async Task SaveCpv(int organizationId)
        => await _cpvService.SaveRegistrationCpvCategoriesAsync(organizationId, SelectedCpvList.Select(c => c.CpvCode).ToList());

    public Task FillAssignProfileToOrganizationDto(int organizationId)
    {
        // ProfileCode is null when no profile was chosen, which makes CreateCompanyProfile skip
        // the call.
        _assignProfileToOrganizationDto = new AssignProfileToOrganizationDto { OrganizationId = organizationId, ProfileCode = SelectedCompanyProfile?.ProfileCode };
        return Task.CompletedTask;
    }

    /// <summary>Gives the new organisation the company profile chosen in step 1, when one was chosen.</summary>
    public async Task CreateCompanyProfile()
    {
        if (_assignProfileToOrganizationDto?.ProfileCode is null) return;
        await _companyProfilesService.AssignProfileToOrganizationAsync(_assignProfileToOrganizationDto);
    }
}
