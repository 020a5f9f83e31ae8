/*
 * Client for supplier registries. It lists registries and their suppliers, registers organisations
 * with a start and due date, and changes a supplier's registry status. It also manages the
 * attachments of a registry pre-page. Attachments are uploaded as multipart form data, and every
 * other body is JSON. Reads give empty lists on 204 or 404, and writes return success as a bool.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using SDK.Interfaces.SupplierRegistries;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.SupplierRegistries;

public class SupplierRegistriesService : ISupplierRegistriesService
{
    private readonly HttpClient _http;

    public SupplierRegistriesService(HttpClient http) => _http = http;

    public async Task<List<SupplierRegistryDto>> GetSupplierRegistriesAsync()
        => await _http.GetOrDefaultAsync<List<SupplierRegistryDto>>("api/supplier-registries") ?? new();

    public async Task<List<RegisteredSupplierDto>> GetRegisteredSuppliersAsync(Guid supplierRegistryCode)
        => await _http.GetOrDefaultAsync<List<RegisteredSupplierDto>>($"api/supplier-registries/{supplierRegistryCode}/suppliers") ?? new();

    /// <summary>
    /// All ids go in one RegisterSuppliersDto, so the whole batch gets the same start and due dates
    /// in a single call.
    /// </summary>
    public async Task<bool> RegisterSuppliersAsync(Guid supplierRegistryCode, List<int> organizationIds, DateTime registrationStarted, DateTime registrationDueDate)
        => (await _http.PostAsJsonAsync($"api/supplier-registries/{supplierRegistryCode}/suppliers",
            new RegisterSuppliersDto { OrganizationIds = organizationIds, RegistrationStarted = registrationStarted, RegistrationDueDate = registrationDueDate })).IsSuccessStatusCode;

    public async Task<bool> UpdateRegisteredSupplierStatusAsync(Guid supplierRegistryCode, int organizationId, RegistryStatusUpdateDto update)
        => (await _http.PutAsJsonAsync($"api/supplier-registries/{supplierRegistryCode}/suppliers/{organizationId}/status", update)).IsSuccessStatusCode;

    public async Task<List<CustomersAttachmentDto>> GetPrePageAttachmentsAsync(int infoId)
        => await _http.GetOrDefaultAsync<List<CustomersAttachmentDto>>($"api/supplier-registries/prepage/{infoId}/attachments") ?? new();

    /// <summary>
    /// Disposing the form also disposes its StreamContent, and with it the caller's stream. content
    /// can't be read again after this returns.
    /// </summary>
    public async Task<bool> UploadPrePageAttachmentAsync(int infoId, string fileName, string contentType, Stream content)
    {
        using var form = new MultipartFormDataContent();
        var file = new StreamContent(content);
        // A type that doesn't parse falls back to application/octet-stream. For example,
        // "image/png" is kept, while "png" is replaced.
        file.Headers.ContentType = MediaTypeHeaderValue.TryParse(contentType, out var type) ? type : new MediaTypeHeaderValue("application/octet-stream");
        // The part is named "file" and carries fileName in its Content-Disposition header.
        form.Add(file, "file", fileName);
        using var response = await _http.PostAsync($"api/supplier-registries/prepage/{infoId}/attachments", form);
        return response.IsSuccessStatusCode;
    }

    public async Task<bool> DeletePrePageAttachmentAsync(int attachmentId)
        => (await _http.DeleteAsync($"api/supplier-registries/prepage/attachments/{attachmentId}")).IsSuccessStatusCode;
}
