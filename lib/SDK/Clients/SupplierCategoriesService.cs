/*
 * Manages a customer's supplier categories through the portal API, following the scoring-category
 * client's pattern. Lists fall back to empty, creation returns the server's Guid or null, and
 * update and delete report success as a bool. Reads throw on any error status other than 204 or
 * 404.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Category;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Category;

public class SupplierCategoriesService : ISupplierCategoriesService
{
    private readonly HttpClient _http;

    public SupplierCategoriesService(HttpClient http) => _http = http;

    public async Task<List<CustomersCategoryDto>> GetSupplierCategoriesAsync()
        => await _http.GetOrDefaultAsync<List<CustomersCategoryDto>>("api/supplier-categories") ?? new();

    public async Task<Guid?> CreateSupplierCategoryAsync(CustomersCategoryDto category)
    {
        using var response = await _http.PostAsJsonAsync("api/supplier-categories", category);
        // The body is read as a JSON Guid, even though delete takes the code as a string.
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<Guid>() : null;
    }

    public async Task<bool> UpdateSupplierCategoryAsync(CustomersCategoryDto category)
        => (await _http.PutAsJsonAsync($"api/supplier-categories/{category.CustomerCategoryCode}", category)).IsSuccessStatusCode;

    /// <summary>
    /// customerCategoryCode goes into the path unescaped, so it must fit in one path segment.
    /// </summary>
    public async Task<bool> DeleteSupplierCategoryAsync(string customerCategoryCode)
        => (await _http.DeleteAsync($"api/supplier-categories/{customerCategoryCode}")).IsSuccessStatusCode;

    /// <summary>
    /// This calls the same endpoint as ScoringCategoryService.GetLanguagesAsync.
    /// </summary>
    public async Task<List<LanguageDto>> GetLanguagesAsync(string tenant)
        => await _http.GetOrDefaultAsync<List<LanguageDto>>($"public/customers/{tenant}/languages") ?? new();
}
