/*
 * Holds the company-search filters: typed name, VAT number and creation-date range, plus pairs of
 * option lists and chosen options. Each chosen list is expected to contain objects from its option
 * list, because the pickers and the profile-code lookup in CompanyPageViewModel work on those same
 * objects. The Select methods are the picker callbacks, and each one replaces the whole selection.
 */
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.CompanyPageViewModel;

/// <summary>
/// The company search filters: the typed criteria, each list of options and the options chosen
/// from it (the same instances).
/// </summary>
public class SearchOrganizationCriteria
{
    /// <summary>
    /// Both start empty and are sent to the search exactly as typed.
    /// </summary>
    public string Name { get; set; } = string.Empty;
    public string Vat { get; set; } = string.Empty;
    /// <summary>
    /// Every option list starts empty, which makes CompanyPageViewModel.GetFilterData load it.
    /// </summary>
    public IEnumerable<VatCountryDto> AllCountries { get; set; } = new List<VatCountryDto>();
    public IEnumerable<VatCountryDto> SelectedCountries { get; set; } = new List<VatCountryDto>();
    public IEnumerable<CustomersCategoryDto> SuplierCatergories { get; set; } = new List<CustomersCategoryDto>();
    public IEnumerable<CustomersCategoryDto> SelectedSuplierCategories { get; set; } = new List<CustomersCategoryDto>();
    public IEnumerable<CustomerCPVCategoryDto> CpvCategories { get; set; } = new List<CustomerCPVCategoryDto>();
    public IEnumerable<CustomerCPVCategoryDto> SelectedCpvCategories { get; set; } = new List<CustomerCPVCategoryDto>();
    public IEnumerable<SupplierRegistryLocalizationDto> SupplierRegistryLocalizations { get; set; } = new List<SupplierRegistryLocalizationDto>();
    public IEnumerable<SupplierRegistryLocalizationDto> SelectedSupplierRegistryLocalizations { get; set; } = new List<SupplierRegistryLocalizationDto>();
    public IEnumerable<CompanyProfileLocalizationDto> CompanyProfileLocalizations { get; set; } = new List<CompanyProfileLocalizationDto>();
    public IEnumerable<CompanyProfileLocalizationDto> SelectedCompanyProfiles { get; set; } = new List<CompanyProfileLocalizationDto>();
    public DateTime? FromDateCreated { get; set; }
    public DateTime? ToDateCreated { get; set; }
    /// <summary>
    /// Ignored when the page itself searches the global directory, which always sends true.
    /// </summary>
    public bool SerchInGlobalDirectory { get; set; }

    /// <summary>
    /// Replaces the selection with the given list instead of merging it; picking ["BE"] after
    /// ["FR"] leaves only "BE".
    /// </summary>
    public void SelectCountries(List<VatCountryDto> countries) => SelectedCountries = countries;
    public void SelectSuplierCategories(List<CustomersCategoryDto> categories) => SelectedSuplierCategories = categories;
    public void SelectCpvCategories(List<CustomerCPVCategoryDto> categories) => SelectedCpvCategories = categories;
    public void SelectSupplierRegistryLocalization(List<SupplierRegistryLocalizationDto> registries) => SelectedSupplierRegistryLocalizations = registries;
    public void SelectCompanyProfiles(List<CompanyProfileLocalizationDto> profiles) => SelectedCompanyProfiles = profiles;
}
