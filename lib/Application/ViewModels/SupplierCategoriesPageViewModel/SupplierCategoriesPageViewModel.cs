using Application.Services.Common;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Category;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.SupplierCategoriesPageViewModel;

/// <summary>The customer's supplier categories, with their title and help notes per language.</summary>
public class SupplierCategoriesPageViewModel
{
    private readonly ISupplierCategoriesService _supplierCategoriesService;
    private readonly ApiOptions _apiOptions;

    public SupplierCategoriesPageViewModel(IConfiguration configuration, ISupplierCategoriesService supplierCategoriesService, ApiOptions apiOptions)
    {
        _supplierCategoriesService = supplierCategoriesService;
        _apiOptions = apiOptions;
    }

    /// <summary>The page changes the same list.</summary>
    public List<CustomersCategoryDto> SupplierCategoryDtoList { get; set; } = new();
    public List<LanguageDto> LanguageDtoList { get; set; } = new();

    public async Task InitializeModel()
    {
        SupplierCategoryDtoList = await _supplierCategoriesService.GetSupplierCategoriesAsync();
        LanguageDtoList = await _supplierCategoriesService.GetLanguagesAsync(_apiOptions.xTenant);
    }

    public CustomersCategoryLocalizationDto FillNewSupplierCategoryLocalizationDto(string languageCode) => new() { LanguageCode = languageCode, IsActive = true };

    /// <summary>Creates the category and keeps its new code, so the next Save updates it; a refused one stays without a code.</summary>
    public async Task AddCategory(CustomersCategoryDto dto, string cultureName)
    {
        if (await _supplierCategoriesService.CreateSupplierCategoryAsync(dto) is { } code) dto.CustomerCategoryCode = code;
    }

    public async Task UpdateCategory(CustomersCategoryDto dto) => await _supplierCategoriesService.UpdateSupplierCategoryAsync(dto);

    public async Task<bool> DeleteCategory(string customerCategoryCode) => await _supplierCategoriesService.DeleteSupplierCategoryAsync(customerCategoryCode);
}
