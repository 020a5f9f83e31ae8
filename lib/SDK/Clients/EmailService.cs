/*
 * Client for email templates and their keywords and languages, supplier contact addresses, and the
 * expiring-attachments notification. Template lists and keywords are returned as GetOrDefaultAsync
 * yields them, possibly null, while languages fall back to an empty list. Writes report success as
 * a bool.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Email;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Email;

public class EmailService : IEmailService
{
    private readonly HttpClient _http;

    public EmailService(HttpClient http) => _http = http;

    public async Task<List<EmailTemplateDto>?> GetEmailTemplatesAsync(CancellationToken cancellationToken = default, int? emailTemplateType = null)
        => await _http.GetOrDefaultAsync<List<EmailTemplateDto>>("api/email-templates" + (emailTemplateType is null ? "" : $"?type={emailTemplateType}"), cancellationToken);

    public async Task<List<LanguageDto>> GetEmailLanguages(string tenant)
        => await _http.GetOrDefaultAsync<List<LanguageDto>>($"api/email/languages?tenant={Uri.EscapeDataString(tenant)}") ?? new();

    public async Task<List<EmailKeyWordDto>?> GetKeywords(int templateType, CancellationToken cancellationToken)
        => await _http.GetOrDefaultAsync<List<EmailKeyWordDto>>($"api/email-templates/{templateType}/keywords", cancellationToken);

    public async Task<bool> CreateEmailTemplateAsync(EmailTemplateDto template)
        => (await _http.PostAsJsonAsync("api/email-templates", template)).IsSuccessStatusCode;

    public async Task<bool> UpdateEmailTemplateAsync(EmailTemplateDto template)
        => (await _http.PutAsJsonAsync($"api/email-templates/{template.TemplateType}/{template.LanguageId}", template)).IsSuccessStatusCode;

    public async Task<string?> GetSupplierContactEmails(int supplierId)
        => await _http.GetOrDefaultAsync<string>($"api/organizations/{supplierId}/contact-emails");

    public async Task<bool> SendExpiringAttachmentsNotificationAsync(int supplierId, DateTime fromDate, DateTime toDate)
        => (await _http.PostAsync($"api/organizations/{supplierId}/expiring-attachments/notification?fromDate={fromDate:yyyy-MM-dd}&toDate={toDate:yyyy-MM-dd}", null)).IsSuccessStatusCode;
}
