using AutoMapper;
using SDK.Interfaces.Cpv;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.CpvNewViewModel;

/// <summary>The CPV picker: the divisions as cards, the codes of one division as a grid, and the codes picked so far per division.</summary>
public class CpvCateroriesComponentViewModel
{
    private readonly ICpvService _cpvService;

    public CpvCateroriesComponentViewModel(ICpvService cpvService, IMapper mapper) => _cpvService = cpvService;

    public List<CustomerCPVCategoryDto>? MasterCpvCategoriesToShow { get; set; }
    public List<CpvMasterCategoryCount> SelectedCpvMasterCategoryList { get; set; } = new();
    public Dictionary<string, List<CustomerCPVCategoryDto>> SelectedMasterCategoriesCpvDictionary { get; set; } = new();
    /// <summary>The codes of the opened division; null while the divisions are shown.</summary>
    public List<CustomerCPVCategoryDto>? SelectedCpvCodeCustomerCPVCategoryDtoList { get; set; }

    /// <summary>Loads the divisions and files the codes already picked under their division (the CPV code's first two digits).</summary>
    public async Task InitializeCpvCategoriesComponent(string languageCode, int organizationId, List<CustomerCPVCategoryDto> selectedCpvCategories, bool fromRegistration)
    {
        MasterCpvCategoriesToShow = await _cpvService.GetCpvMasterCategoriesAsync(languageCode);
        foreach (var master in MasterCpvCategoriesToShow)
        {
            var picked = (selectedCpvCategories ?? new()).Where(c => c.CpvCode[..2] == master.CpvCode[..2]).ToList();
            SelectedMasterCategoriesCpvDictionary[master.CpvCode] = picked;
            SelectedCpvMasterCategoryList.Add(new CpvMasterCategoryCount { CpvCode = master.CpvCode, Count = picked.Count });
        }
    }

    public async Task SearchCpv(string? text, string languageCode)
        => MasterCpvCategoriesToShow = await _cpvService.GetCpvMasterCategoriesAsync(languageCode, text);

    public async Task GetCPVCategoriesByCpvCode(string cpvCode, string languageCode)
        => SelectedCpvCodeCustomerCPVCategoryDtoList = await _cpvService.GetCpvCategoriesByCpvCodeAsync(cpvCode, languageCode);

    public Task GoBack()
    {
        SelectedCpvCodeCustomerCPVCategoryDtoList = null;
        return Task.CompletedTask;
    }

    public async Task SaveCpv(int organizationId)
        => await _cpvService.SaveCpvCategoriesAsync(organizationId, SelectedMasterCategoriesCpvDictionary.Values.SelectMany(x => x).Select(c => c.CpvCode).ToList());
}

/// <summary>How many codes are picked under a division.</summary>
public class CpvMasterCategoryCount
{
    public string CpvCode { get; set; } = string.Empty;
    public int Count { get; set; }
}
