namespace VeldaBex.PortalService.Dtos;

/// <summary>An invitation e-mail to send to companies of the global directory.</summary>
public class InviteOrganizationsDto
{
    /// <summary>ViewOrganizationDto.Identifier of each company.</summary>
    public List<string> Identifiers { get; set; } = new();
    public EmailTemplateDto Template { get; set; } = new();
}
