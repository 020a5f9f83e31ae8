namespace VeldaBex.Portal.Models;

/// <summary>The e-mail template types the portal asks for, numbered as Enums.EmailTemplate.</summary>
public enum EmailTemplateTypeEnum
{
    CompanyInvitation = 1
}
