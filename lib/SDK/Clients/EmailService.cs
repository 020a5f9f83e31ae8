using SDK.Interfaces.Email;
using SDK.Utils;

namespace SDK.Clients.Email;

public class EmailService : IEmailService
{
    private readonly HttpClient _http;

    public EmailService(HttpClient http) => _http = http;

    public async Task<string?> GetSupplierContactEmails(int supplierId)
        => await _http.GetOrDefaultAsync<string>($"api/organizations/{supplierId}/contact-emails");

    public async Task<bool> SendExpiringAttachmentsNotificationAsync(int supplierId, DateTime fromDate, DateTime toDate)
        => (await _http.PostAsync($"api/organizations/{supplierId}/expiring-attachments/notification?fromDate={fromDate:yyyy-MM-dd}&toDate={toDate:yyyy-MM-dd}", null)).IsSuccessStatusCode;
}
