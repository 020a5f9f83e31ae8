using SDK.Interfaces.Attachment;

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
}
