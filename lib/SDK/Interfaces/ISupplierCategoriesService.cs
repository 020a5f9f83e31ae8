using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Category;

public interface ISupplierCategoriesService
{
    /// <summary>The customer's supplier categories with their texts per language.</summary>
    Task<List<CustomersCategoryDto>> GetSupplierCategoriesAsync();
}
