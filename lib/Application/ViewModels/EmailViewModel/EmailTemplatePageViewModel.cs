using AKSoftware.Localization.MultiLanguages;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Email;
using SDK.Interfaces.Settings;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.EmailViewModel;

/// <summary>The customer's e-mail templates; here only the saving of one template in one language.</summary>
public class EmailTemplatePageViewModel
{
    private readonly IEmailService _emailService;

    public EmailTemplatePageViewModel(IEmailService emailService, ISettingsService settingsService, IConfiguration configuration,
        ILanguageContainerService localizer, int organizationId)
    {
        _emailService = emailService;
    }

    /// <summary>Creates the template of its type in its language, or replaces it.</summary>
    public Task<bool> UpdateTemplate(EmailTemplateDto template) => _emailService.SaveEmailTemplateAsync(template);
}
