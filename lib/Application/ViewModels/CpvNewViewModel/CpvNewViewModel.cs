/*
 * Loads an organisation's CPV categories in a given language and removes single CPV codes from it.
 */
using AutoMapper;
using SDK.Interfaces.Cpv;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.CpvNewViewModel;

/// <summary>An organisation's CPV codes, as the CPV table shows them.</summary>
public class CpvNewViewModel
{
    private readonly ICpvService _cpvService;

    public CpvNewViewModel(ICpvService cpvService, IMapper mapper) => _cpvService = cpvService;

    /// <summary>
    /// Null until InitializeCpvPage has run.
    /// </summary>
    public List<CustomerCPVCategoryDto> SelectedCpvCategories { get; set; }

    public async Task InitializeCpvPage(int organizationId, string languageCode)
        => SelectedCpvCategories = await _cpvService.GetOrganizationCpvCategoriesAsync(organizationId, languageCode);

    /// <summary>
    /// Only calls the service; SelectedCpvCategories keeps the removed code until the page is
    /// loaded again.
    /// </summary>
    public async Task RevomeCpv(string categoryCpvcode, int organizationId)
        => await _cpvService.RemoveOrganizationCpvAsync(organizationId, categoryCpvcode);
}
