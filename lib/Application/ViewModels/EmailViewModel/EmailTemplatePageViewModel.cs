using AKSoftware.Localization.MultiLanguages;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Email;
using SDK.Interfaces.Settings;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.EmailViewModel;

/// <summary>The e-mail templates page: the customer's templates, one row per type with its languages.</summary>
public class EmailTemplatePageViewModel
{
    private readonly IEmailService _emailService;
    private readonly ILanguageContainerService _localizer;

    public EmailTemplatePageViewModel(IEmailService emailService, ISettingsService settingsService, IConfiguration configuration,
        ILanguageContainerService localizer, int organizationId)
    {
        _emailService = emailService;
        _localizer = localizer;
    }

    public List<EmailTemplatesGrouped> EmailTemplatesGroupedAll { get; set; } = new();
    public List<EmailTemplatesGrouped> EmailTemplatesGroupedToShow { get; set; } = new();

    /// <summary>Loads the templates and groups them by type; the page shows them all until it searches.</summary>
    public async Task InitializeModel()
    {
        var templates = await _emailService.GetEmailTemplatesAsync(CancellationToken.None) ?? new();
        EmailTemplatesGroupedAll = templates.GroupBy(t => t.TemplateType).Select(g => new EmailTemplatesGrouped
        {
            TemplateType = g.Key,
            EmailTemplates = g.ToList(),
            LanguageCodes = g.Select(t => t.LanguageCode).Distinct().ToList(),
            LocalizedTemplateName = _localizer.Keys["EmailTemplatesType:" + (EmailTemplate)g.Key],
        }).ToList();
        EmailTemplatesGroupedToShow = EmailTemplatesGroupedAll;
    }

    /// <summary>Creates the template when its type has none in its language yet, otherwise saves it; false when it failed.</summary>
    public async Task<bool> UpdateTemplate(EmailTemplateDto template)
    {
        var exists = EmailTemplatesGroupedAll.Any(g => g.TemplateType == template.TemplateType
            && g.EmailTemplates.Any(t => t.LanguageId == template.LanguageId));
        return exists ? await _emailService.UpdateEmailTemplateAsync(template) : await _emailService.CreateEmailTemplateAsync(template);
    }
}
