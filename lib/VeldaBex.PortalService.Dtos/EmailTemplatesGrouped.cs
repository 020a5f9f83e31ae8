namespace VeldaBex.PortalService.Dtos;

/// <summary>The templates of one type, in all languages.</summary>
public class EmailTemplatesGrouped
{
    public int TemplateType { get; set; }
    public List<EmailTemplateDto> EmailTemplates { get; set; } = new();
    public IEnumerable<string> LanguageCodes { get; set; } = new List<string>();
    public string LocalizedTemplateName { get; set; } = string.Empty;
}
