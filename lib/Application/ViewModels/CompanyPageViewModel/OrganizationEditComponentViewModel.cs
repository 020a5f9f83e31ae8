/*
 * Edits one organisation. InitializeModel loads it together with the language, currency, country,
 * timezone and supplier-category lists, and points its fields at the matching list objects so the
 * autocompletes and category picker show them as chosen. The Search methods filter those loaded
 * lists in memory, so they return nothing useful before InitializeModel has run.
 * UpdateOrganizationAsync writes the chosen categories back into the DTO before saving it. Status
 * changes and deletion go straight to the service by the organisation's id.
 */
using System.ComponentModel.DataAnnotations;
using SDK.Interfaces.Category;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.CompanyPageViewModel;

/// <summary>One organisation's data as edited, with the option lists of its fields.</summary>
public class OrganizationEditComponentViewModel
{
    private readonly IOrganizationService _organizationService;
    private readonly ISettingsService _settingsService;
    private readonly ISupplierCategoriesService _supplierCategoriesService;
    private List<LanguageDto> _languages = new();
    private List<CurrencyDto> _currencies = new();
    private List<CountryDto> _countries = new();
    private List<TimezoneDto> _timezones = new();

    public OrganizationEditComponentViewModel(IOrganizationService organizationService, ISettingsService settingsService,
        ISupplierCategoriesService supplierCategoriesService)
    {
        _organizationService = organizationService;
        _settingsService = settingsService;
        _supplierCategoriesService = supplierCategoriesService;
    }

    public OrganizationDto SelectedOrganizationDto { get; set; } = new();
    public List<CustomersCategoryDto> SelectedCustomerCategories { get; set; } = new();
    public List<CustomersCategoryDto> ListofCustomerCategoriesDtos { get; set; } = new();

    /// <summary>Loads the organisation by its identifier, or by its id when there is none.</summary>
    public async Task InitializeModel(int organizationId, string selectedOrganizationIdentifier)
    {
        // When nothing is found, a blank OrganizationDto is used, so the steps below still have an
        // object to fill.
        SelectedOrganizationDto = (string.IsNullOrEmpty(selectedOrganizationIdentifier)
            ? await _organizationService.GetOrganizationByIdAsync(organizationId)
            : await _organizationService.GetOrganizationAsync(selectedOrganizationIdentifier)) ?? new OrganizationDto();
        _languages = await _settingsService.GetLanguagesAsync();
        _currencies = await _settingsService.GetCurrenciesAsync();
        _countries = await _settingsService.GetCountriesAsync();
        _timezones = await _settingsService.GetTimezonesAsync();
        // The autocompletes show the listed instances.
        SelectedOrganizationDto.Language = _languages.FirstOrDefault(l => l.Id == SelectedOrganizationDto.Language?.Id) ?? SelectedOrganizationDto.Language;
        // Same rule as for the language: match by id in the loaded list, else keep the
        // organisation's own object, which may be null.
        SelectedOrganizationDto.Currency = _currencies.FirstOrDefault(c => c.Id == SelectedOrganizationDto.Currency?.Id) ?? SelectedOrganizationDto.Currency;
        SelectedOrganizationDto.Country = _countries.FirstOrDefault(c => c.Id == SelectedOrganizationDto.Country?.Id) ?? SelectedOrganizationDto.Country;
        SelectedOrganizationDto.Timezone = _timezones.FirstOrDefault(t => t.Id == SelectedOrganizationDto.Timezone?.Id) ?? SelectedOrganizationDto.Timezone;
        ListofCustomerCategoriesDtos = await _supplierCategoriesService.GetSupplierCategoriesAsync();
        // Category codes are compared in their string form, the form stored in
        // CustomerCategoriesPartyCodes.
        SelectedCustomerCategories = ListofCustomerCategoriesDtos
            .Where(c => SelectedOrganizationDto.CustomerCategoriesPartyCodes.Contains(c.CustomerCategoryCode.ToString())).ToList();
    }

    public Task<IEnumerable<LanguageDto>> SearchLang(string text, CancellationToken cancellationToken) => Task.FromResult(Filter(_languages, l => l.Name, text));
    public Task<IEnumerable<CurrencyDto>> SearchCurrency(string text, CancellationToken cancellationToken) => Task.FromResult(Filter(_currencies, c => c.Name, text));
    public Task<IEnumerable<CountryDto>> SearchCountries(string text, CancellationToken cancellationToken) => Task.FromResult(Filter(_countries, c => c.Name, text));
    public Task<IEnumerable<TimezoneDto>> SearchTimez(string text, CancellationToken cancellationToken) => Task.FromResult(Filter(_timezones, t => t.Name, text));

    /// <summary>
    /// Empty text returns the whole list; otherwise a case-insensitive substring match, e.g. "eur"
    /// matches "Euro".
    /// </summary>
    private static IEnumerable<T> Filter<T>(List<T> items, Func<T, string> name, string text)
        => string.IsNullOrEmpty(text) ? items : items.Where(i => name(i).Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();

    /// <summary>Adds a contact e-mail unless it is empty, not an e-mail address or already listed.</summary>
    public void AddTolist(string email)
    {
        email = email?.Trim();
        if (string.IsNullOrEmpty(email) || !new EmailAddressAttribute().IsValid(email)
            || SelectedOrganizationDto.Rfxs.Contains(email, StringComparer.OrdinalIgnoreCase))
            return;
        SelectedOrganizationDto.Rfxs.Add(email);
    }

    /// <summary>
    /// Removes by plain string equality, so the value must match a stored entry as it was stored.
    /// </summary>
    public void RemoveFromList(string email) => SelectedOrganizationDto.Rfxs.Remove(email);

    public async Task<bool> UpdateOrganizationAsync()
    {
        // The picker's selection replaces the stored category codes, so categories removed in the
        // picker are dropped on save.
        SelectedOrganizationDto.CustomerCategoriesPartyCodes = SelectedCustomerCategories.Select(c => c.CustomerCategoryCode.ToString()).ToList();
        return await _organizationService.UpdateOrganizationAsync(SelectedOrganizationDto);
    }

    public Task<bool> SetActiveStatusAsync(Enums.Status status) => _organizationService.SetOrganizationStatusAsync(SelectedOrganizationDto.Id, status);

    public Task<bool> DeleteOrganizationAsync() => _organizationService.DeleteOrganizationAsync(SelectedOrganizationDto.Id);
}
