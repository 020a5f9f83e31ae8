using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Category;

public interface ISupplierCategoriesService
{
    /// <summary>The tenant's languages, one translation per language.</summary>
    Task<List<LanguageDto>> GetCustomerLanguagesAsync(string tenant);
}
