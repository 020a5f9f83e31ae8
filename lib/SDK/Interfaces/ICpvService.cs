using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Cpv;

public interface ICpvService
{
    /// <summary>The customer's main CPV categories, described in a language.</summary>
    Task<List<CustomerCPVCategoryDto>> GetMainCpvCategoriesAsync(string languageCode);
}
