// Stand-in for the portal's own back-end server (which cannot be had): the customer's e-mail
// templates with their keywords, and its integration settings.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<EmailTemplateDto> EmailTemplates { get; } = new();
    public List<TemplateKeyword> EmailKeywords { get; } = new();
    public List<IntegrationSettingDto> IntegrationSettings { get; } = new();

    private void LoadSettings(Seed seed)
    {
        EmailTemplates.AddRange(seed.EmailTemplates);
        EmailKeywords.AddRange(seed.EmailKeywords);
        IntegrationSettings.AddRange(seed.IntegrationSettings);
    }
}

public partial class Seed
{
    public List<EmailTemplateDto> EmailTemplates { get; set; } = new();
    public List<TemplateKeyword> EmailKeywords { get; set; } = new();
    public List<IntegrationSettingDto> IntegrationSettings { get; set; } = new();
}

/// <summary>A keyword of one e-mail template type.</summary>
public class TemplateKeyword : EmailKeyWordDto
{
    public int TemplateType { get; set; }
}
