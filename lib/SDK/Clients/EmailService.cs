using System.Net.Http.Json;
using SDK.Interfaces.Email;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Email;

public class EmailService : IEmailService
{
    private readonly HttpClient _http;

    public EmailService(HttpClient http) => _http = http;

    public Task<List<EmailTemplateDto>?> GetEmailTemplatesAsync(CancellationToken cancellationToken = default, int emailTemplateType = 0)
        => _http.GetOrDefaultAsync<List<EmailTemplateDto>>("api/email-templates" + (emailTemplateType == 0 ? "" : $"?type={emailTemplateType}"), cancellationToken);

    public async Task<List<LanguageDto>> GetEmailLanguages(string tenant)
        => await _http.GetOrDefaultAsync<List<LanguageDto>>($"public/customers/{tenant}/languages") ?? new();

    public Task<List<EmailKeyWordDto>?> GetKeywords(int templateType, CancellationToken cancellationToken)
        => _http.GetOrDefaultAsync<List<EmailKeyWordDto>>($"api/email-templates/{templateType}/keywords", cancellationToken);

    public async Task<bool> SaveEmailTemplateAsync(EmailTemplateDto template)
        => (await _http.PutAsJsonAsync("api/email-templates", template)).IsSuccessStatusCode;
}
