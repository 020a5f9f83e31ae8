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
        return $"data:{response.Content.Headers.ContentType?.MediaType};base64,{Convert.ToBase64String(bytes)}";
    }

    public async Task<Stream?> DownloadFile(int attachmentId, CancellationToken cancellationToken = default)
    {
        using var response = await _http.GetAsync($"api/attachments/{attachmentId}", cancellationToken);
        if (!response.IsSuccessStatusCode) return null;
        return new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken));
    }

    public Task<AttachmentCategoryDTO?> GetSingleAttachmentCategory(Guid attachmentCategoryCode, CancellationToken cancellationToken = default)
        => _http.GetOrDefaultAsync<AttachmentCategoryDTO>($"api/attachments/categories/{attachmentCategoryCode}", cancellationToken);
}
