/*
 * One e-mail template in one language. TemplateType defaults to 0, which no Enums.EmailTemplate
 * member has, so it must be set.
 */
namespace VeldaBex.PortalService.Dtos;

public class EmailTemplateDto
{
    /// <summary>An Enums.EmailTemplate value.</summary>
    public int TemplateType { get; set; }
    public int LanguageId { get; set; }
    public string LanguageCode { get; set; } = string.Empty;
    public string Subject { get; set; } = string.Empty;
    /// <summary>HTML.</summary>
    public string Body { get; set; } = string.Empty;
    public bool IsActive { get; set; }
}
