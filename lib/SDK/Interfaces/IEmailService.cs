using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Email;

public interface IEmailService
{
    /// <summary>The customer's e-mail templates, every language of each; only those of one Enums.EmailTemplate type when given.</summary>
    Task<List<EmailTemplateDto>?> GetEmailTemplatesAsync(CancellationToken cancellationToken = default, int emailTemplateType = 0);
    /// <summary>The languages e-mails can be written in for the tenant.</summary>
    Task<List<LanguageDto>> GetEmailLanguages(string tenant);
    /// <summary>The keywords a template of the type may (or must) contain.</summary>
    Task<List<EmailKeyWordDto>?> GetKeywords(int templateType, CancellationToken cancellationToken);
    /// <summary>Creates the template of its type in its language, or replaces it.</summary>
    Task<bool> SaveEmailTemplateAsync(EmailTemplateDto template);
}
