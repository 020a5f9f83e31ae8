using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Email;

public interface IEmailService
{
    /// <summary>The e-mail templates of the customer in every language, of one type when emailTemplateType is given.</summary>
    Task<List<EmailTemplateDto>?> GetEmailTemplatesAsync(CancellationToken cancellationToken = default, int? emailTemplateType = null);
    /// <summary>The languages e-mails can be written in for the tenant.</summary>
    Task<List<LanguageDto>> GetEmailLanguages(string tenant);
    /// <summary>The keywords a template type may hold; the mandatory ones must be in its subject or body.</summary>
    Task<List<EmailKeyWordDto>?> GetKeywords(int templateType, CancellationToken cancellationToken);
    /// <summary>Adds a template of a type in a language it has none in yet; false when it failed.</summary>
    Task<bool> CreateEmailTemplateAsync(EmailTemplateDto template);
    /// <summary>Saves the template of its type and language; false when it failed.</summary>
    Task<bool> UpdateEmailTemplateAsync(EmailTemplateDto template);
    /// <summary>The supplier organisation's contact e-mail addresses, comma-separated; null or empty when it has none.</summary>
    Task<string?> GetSupplierContactEmails(int supplierId);
    /// <summary>E-mails the supplier's contacts the list of its documents expiring between the two dates.</summary>
    Task<bool> SendExpiringAttachmentsNotificationAsync(int supplierId, DateTime fromDate, DateTime toDate);
}
