/*
 * Drives company search, either among the registered suppliers or in the global directory.
 * InitializeModel resets the criteria and results and can preselect one organisation by
 * identifier. GetFilterData then fills the option lists. SearchOrganizations turns the chosen
 * options into an OrganizationSearchDto and replaces the results. Company profiles reach the
 * search only through _profileCodes, which GetCompanyProfileLocalization fills alongside the
 * options it lists. Delete and InviteOrganizations act on results and selection, and change local
 * state only after the service reports success.
 */
using AKSoftware.Localization.MultiLanguages;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Category;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Scoring;
using SDK.Interfaces.Settings;
using SDK.Interfaces.SupplierRegistries;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.CompanyPageViewModel;

/// <summary>
/// Company search, over the registered suppliers or the global directory: the filters, the
/// results and the selection, and what is done with the selected companies.
/// </summary>
public class CompanyPageViewModel
{
    private readonly IOrganizationService _organizationService;
    private readonly ISettingsService _settingsService;
    private readonly ICpvService _cpvService;
    private readonly IConfiguration _configuration;
    private readonly ISupplierCategoriesService _supplierCategoriesService;
    private readonly ISupplierRegistriesService? _supplierRegistriesService;
    private readonly ICompanyProfilesService? _companyProfilesService;
    /// <summary>
    /// When true, every search goes to the global directory whatever
    /// SearchOrg.SerchInGlobalDirectory says.
    /// </summary>
    private readonly bool _isFromGlobalDirectory;
    /// <summary>
    /// Used for CPV categories, profiles and registries; stays "en" until InitializeModel gets a
    /// culture.
    /// </summary>
    private string _languageCode = "en";
    /// <summary>The profile code of each option of SearchOrg.CompanyProfileLocalizations.</summary>
    private readonly Dictionary<CompanyProfileLocalizationDto, string> _profileCodes = new();

    public CompanyPageViewModel(IOrganizationService organizationService, ISettingsService settingsService,
        ICpvService cpvService, IAttachmentService attachmentService, IScoringCategoryService scoringCategoryService,
        IConfiguration configuration, ISupplierCategoriesService supplierCategoriesService,
        ISupplierRegistriesService? supplierRegistriesService, ICompanyProfilesService? companyProfilesService,
        bool isFromGlobalDirectory)
    {
        _organizationService = organizationService;
        _settingsService = settingsService;
        _cpvService = cpvService;
        _configuration = configuration;
        _supplierCategoriesService = supplierCategoriesService;
        _supplierRegistriesService = supplierRegistriesService;
        _companyProfilesService = companyProfilesService;
        _isFromGlobalDirectory = isFromGlobalDirectory;
    }

    public SearchOrganizationCriteria SearchOrg { get; set; } = new();
    public List<ViewOrganizationDto> OrganizationsToShow { get; set; } = new();
    public HashSet<ViewOrganizationDto> SelectedCompanies { get; set; } = new();
    public ViewOrganizationDto? SelectedOrganization { get; set; }
    public bool ShowMoreFilters { get; set; }
    public bool ShowRegistry { get; set; }
    public string SelectedCategoryCode { get; set; } = string.Empty;
    public AttachmentOrganizationDto? SelectedAttachementOrganizationDto { get; set; }

    public async Task InitializeModel(string identifier, string cultureName)
    {
        // Keeps the part before the first dash, e.g. "fr-CA" gives "fr"; an empty culture keeps
        // the code already held.
        _languageCode = string.IsNullOrEmpty(cultureName) ? _languageCode : cultureName.Split('-')[0];
        // Fresh criteria mean the option lists are empty, so the next GetFilterData reloads them
        // all.
        SearchOrg = new SearchOrganizationCriteria();
        OrganizationsToShow = new List<ViewOrganizationDto>();
        SelectedCompanies = new HashSet<ViewOrganizationDto>();
        if (!string.IsNullOrEmpty(identifier))
        {
            // When no organisation is found for the identifier, SelectedOrganization keeps
            // whatever value it had.
            var organization = await _organizationService.GetOrganizationAsync(identifier);
            if (organization is not null)
            {
                // A view copy of the fetched organisation that carries the identifier it was
                // looked up by.
                SelectedOrganization = new ViewOrganizationDto
                {
                    Id = organization.Id,
                    Name = organization.Name,
                    RegistrationNumber = organization.RegistrationNumber,
                    Description = organization.Description,
                    CustomerCategoriesPartyCodes = organization.CustomerCategoriesPartyCodes,
                    IsFromGlobalDirectory = organization.IsFromGlobalDirectory,
                    Identifier = identifier,
                };
            }
        }
    }

    /// <summary>Fills the option lists still empty, so options chosen earlier stay the listed instances.</summary>
    public async Task GetFilterData()
    {
        if (!SearchOrg.AllCountries.Any())
            SearchOrg.AllCountries = await _settingsService.GetVatCountriesAsync();
        if (!SearchOrg.SuplierCatergories.Any())
            SearchOrg.SuplierCatergories = await _supplierCategoriesService.GetSupplierCategoriesAsync();
        if (!SearchOrg.CpvCategories.Any())
            SearchOrg.CpvCategories = await _cpvService.GetCpvMasterCategoriesAsync(_languageCode);
        if (!SearchOrg.CompanyProfileLocalizations.Any())
            await GetCompanyProfileLocalization();
        // Registries load only when the registry filter is shown and a registry service was given.
        // Each registry is shown in the current language, else in its first localization, and
        // registries with no localization are dropped.
        if (ShowRegistry && _supplierRegistriesService is not null && !SearchOrg.SupplierRegistryLocalizations.Any())
        {
            SearchOrg.SupplierRegistryLocalizations = (await _supplierRegistriesService.GetSupplierRegistriesAsync())
                .Select(r => r.SupplierRegistryLocalizations.FirstOrDefault(l => l.LanguageCode == _languageCode) ?? r.SupplierRegistryLocalizations.FirstOrDefault())
                .Where(l => l is not null).ToList();
        }
    }

    /// <summary>Each company profile once, in the current language (or its first one).</summary>
    public async Task GetCompanyProfileLocalization()
    {
        // Without a profile service, the profile options and their codes stay as they were.
        if (_companyProfilesService is null) return;
        // Cleared so the map holds only the objects listed below, never those of an earlier load.
        _profileCodes.Clear();
        var localizations = new List<CompanyProfileLocalizationDto>();
        foreach (var profile in await _companyProfilesService.GetCompanyProfilesAsync())
        {
            var localization = profile.CompanyProfileLocalizations.FirstOrDefault(l => l.LanguageCode == _languageCode)
                ?? profile.CompanyProfileLocalizations.FirstOrDefault();
            // A profile with no localization or no code is not offered, since a choice of it could
            // not be turned into a code.
            if (localization is null || profile.ProfileCode is null) continue;
            // Keyed by the localization object itself. SearchOrganizations maps the selected
            // options back through these same objects.
            _profileCodes[localization] = profile.ProfileCode;
            localizations.Add(localization);
        }
        SearchOrg.CompanyProfileLocalizations = localizations;
    }

    public async Task SearchOrganizations()
    {
        var filter = new OrganizationSearchDto
        {
            Name = SearchOrg.Name,
            Vat = SearchOrg.Vat,
            VatCountryIds = SearchOrg.SelectedCountries.Select(c => c.Id).ToList(),
            CustomerCategoryCodes = SearchOrg.SelectedSuplierCategories.Where(c => c.CustomerCategoryCode.HasValue).Select(c => c.CustomerCategoryCode!.Value).ToList(),
            CpvCodes = SearchOrg.SelectedCpvCategories.Select(c => c.CpvCode).ToList(),
            ProfileCodes = SearchOrg.SelectedCompanyProfiles.Where(_profileCodes.ContainsKey).Select(p => _profileCodes[p]).ToList(),
            FromDateCreated = SearchOrg.FromDateCreated,
            ToDateCreated = SearchOrg.ToDateCreated,
            InGlobalDirectory = _isFromGlobalDirectory || SearchOrg.SerchInGlobalDirectory,
        };
        // Replaces the results but leaves SelectedCompanies as it is, so selections can outlive a
        // new search.
        OrganizationsToShow = await _organizationService.SearchOrganizationsAsync(filter);
    }

    public string GetLocalizedCategoryName(CustomersCategoryDto category, ILanguageContainerService localizer)
    {
        if (category is null) return string.Empty;
        // Uses the two-letter part of the UI culture, e.g. "nl-BE" gives "nl".
        var languageCode = localizer.CurrentCulture.Name.Split('-')[0];
        // The fallback language comes from configuration, else "en". When neither language has a
        // localization, the result is an empty string.
        var fallBack = _configuration["ApiOptions:FallBackLang"] ?? "en";
        return (category.CustomersCategoryLocalizations.FirstOrDefault(l => l.LanguageCode == languageCode)
            ?? category.CustomersCategoryLocalizations.FirstOrDefault(l => l.LanguageCode == fallBack))?.Description ?? string.Empty;
    }

    public Task Edit(ViewOrganizationDto organization)
    {
        // Only sets the selection; it returns a completed Task to fit an asynchronous callback.
        SelectedOrganization = organization;
        return Task.CompletedTask;
    }

    public async Task<bool> Delete(ViewOrganizationDto organization)
    {
        // On failure, the results and selection are left untouched.
        if (!await _organizationService.DeleteOrganizationAsync(organization.Id)) return false;
        OrganizationsToShow.Remove(organization);
        SelectedCompanies.Remove(organization);
        return true;
    }

    /// <summary>Sends the template, in the language it was written in, to every selected company.</summary>
    public async Task<bool> InviteOrganizations(EmailTemplateDto template)
    {
        // With nothing selected, no request is sent and false is returned.
        if (!SelectedCompanies.Any()) return false;
        var invitation = new InviteOrganizationsDto { Identifiers = SelectedCompanies.Select(c => c.Identifier).ToList(), Template = template };
        if (!await _organizationService.InviteOrganizationsAsync(invitation)) return false;
        // Marks the very objects held in the results, so the list shows them as invited.
        foreach (var company in SelectedCompanies) company.HasBeenInvited = true;
        return true;
    }
}
