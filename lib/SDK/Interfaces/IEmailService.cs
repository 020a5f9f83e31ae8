namespace SDK.Interfaces.Email;

public interface IEmailService
{
    /// <summary>The supplier organisation's contact e-mail addresses, comma-separated; null or empty when it has none.</summary>
    Task<string?> GetSupplierContactEmails(int supplierId);
    /// <summary>E-mails the supplier's contacts the list of its documents expiring between the two dates.</summary>
    Task<bool> SendExpiringAttachmentsNotificationAsync(int supplierId, DateTime fromDate, DateTime toDate);
}
