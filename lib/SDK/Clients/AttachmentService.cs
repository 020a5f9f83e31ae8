/*
 * Client for attachment categories and organisation attachments over one HttpClient, mapping each
 * call to a relative REST route. Reads fall back to an empty list or DTO when GetOrDefaultAsync
 * yields null. Writes report success as a bool from the status code, and create returns the
 * server's copy or null. Files go up as multipart form data and come down either as a data URI or
 * as a stream.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using SDK.Interfaces.Attachment;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Attachment;

public class AttachmentService : IAttachmentService
{
    private readonly HttpClient _http;

    public AttachmentService(HttpClient http) => _http = http;

    public async Task<string?> GetPublicImageAsync(int attachmentId)
    {
        using var response = await _http.GetAsync($"public/attachments/{attachmentId}");
        if (!response.IsSuccessStatusCode) return null;
        var bytes = await response.Content.ReadAsByteArrayAsync();
        // Builds a data URI from the body and its Content-Type. For example, three PNG bytes give
        // "data:image/png;base64," followed by four Base64 characters. With no Content-Type
        // header, the media type part stays empty.
        return $"data:{response.Content.Headers.ContentType?.MediaType};base64,{Convert.ToBase64String(bytes)}";
    }

    public async Task<List<AttachmentCategoryDTO>> GetAttachmentCategoriesAsync()
        => await _http.GetOrDefaultAsync<List<AttachmentCategoryDTO>>("api/attachment-categories") ?? new();

    public async Task<AttachmentCategoryDTO> GetSingleAttachmentCategory(Guid attachmentCategoryCode, CancellationToken cancellationToken = default)
        => await _http.GetOrDefaultAsync<AttachmentCategoryDTO>($"api/attachment-categories/{attachmentCategoryCode}", cancellationToken) ?? new();

    public async Task<AttachmentCategoryDTO?> CreateAttachmentCategoryAsync(AttachmentCategoryDTO category)
    {
        using var response = await _http.PostAsJsonAsync("api/attachment-categories", category);
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<AttachmentCategoryDTO>() : null;
    }

    public async Task<bool> UpdateAttachmentCategoryAsync(AttachmentCategoryDTO category)
        => (await _http.PutAsJsonAsync($"api/attachment-categories/{category.AttachmentCategoryCode}", category)).IsSuccessStatusCode;

    public async Task<bool> DeleteAttachmentCategoryAsync(Guid attachmentCategoryCode)
        => (await _http.DeleteAsync($"api/attachment-categories/{attachmentCategoryCode}")).IsSuccessStatusCode;

    public async Task<List<AttachmentOrganizationDto>> GetCategoryOrganizationsAsync(Guid attachmentCategoryCode)
        => await _http.GetOrDefaultAsync<List<AttachmentOrganizationDto>>($"api/attachment-categories/{attachmentCategoryCode}/organizations") ?? new();

    public async Task<List<CategoryFileCountDto>> GetCategoryFileCountsAsync(int organizationId)
        => await _http.GetOrDefaultAsync<List<CategoryFileCountDto>>($"api/organizations/{organizationId}/attachment-counts") ?? new();

    public async Task<bool> UploadCustomerAttachmentAsync(Guid attachmentCategoryCode, int organizationId, string fileName, string contentType, Stream content, DateTime? expirationDate)
    {
        // Disposing the form also disposes the StreamContent and with it the caller's stream, so
        // that stream cannot be reused after this call.
        using var form = new MultipartFormDataContent();
        var file = new StreamContent(content);
        // An unparseable content type falls back to application/octet-stream instead of failing
        // the upload.
        file.Headers.ContentType = MediaTypeHeaderValue.TryParse(contentType, out var type) ? type : new MediaTypeHeaderValue("application/octet-stream");
        form.Add(file, "file", fileName);
        // The expiry date is sent as its own form field formatted year-month-day, and is left out
        // entirely when null.
        if (expirationDate is not null) form.Add(new StringContent(expirationDate.Value.ToString("yyyy-MM-dd")), "expirationDate");
        using var response = await _http.PostAsync($"api/attachment-categories/{attachmentCategoryCode}/organizations/{organizationId}/attachments", form);
        return response.IsSuccessStatusCode;
    }

    public async Task<Stream?> DownloadFile(int attachmentId, CancellationToken cancellationToken = default)
    {
        // The response is kept undisposed because the returned stream reads from its content; the
        // caller owns that stream.
        var response = await _http.GetAsync($"api/attachments/{attachmentId}/file", cancellationToken);
        if (!response.IsSuccessStatusCode) return null;
        return await response.Content.ReadAsStreamAsync(cancellationToken);
    }

    public async Task<bool> DeleteCustomerAttachement(int attachmentId)
        => (await _http.DeleteAsync($"api/attachments/{attachmentId}")).IsSuccessStatusCode;

    public async Task<List<AttachmentOrganizationDto>> GetExpiringAttachmentsAsync(DateTime fromDate, DateTime toDate)
        => await _http.GetOrDefaultAsync<List<AttachmentOrganizationDto>>($"api/attachments/expiring?fromDate={fromDate:yyyy-MM-dd}&toDate={toDate:yyyy-MM-dd}") ?? new();
}
