using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Category;

public interface ISupplierCategoriesService
{
    /// <summary>The customer's supplier categories with their texts per language.</summary>
    Task<List<CustomersCategoryDto>> GetSupplierCategoriesAsync();
    /// <summary>Creates a supplier category; its new code, or null when it was refused (no title in the fallback language).</summary>
    Task<Guid?> CreateSupplierCategoryAsync(CustomersCategoryDto category);
    /// <summary>Saves a supplier category with all its localizations; false when it was refused.</summary>
    Task<bool> UpdateSupplierCategoryAsync(CustomersCategoryDto category);
    Task<bool> DeleteSupplierCategoryAsync(string customerCategoryCode);
    /// <summary>The languages of the customer.</summary>
    Task<List<LanguageDto>> GetLanguagesAsync(string tenant);
}
