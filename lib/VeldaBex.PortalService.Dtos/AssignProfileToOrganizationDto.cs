namespace VeldaBex.PortalService.Dtos;

/// <summary>Gives an organisation a company profile.</summary>
public class AssignProfileToOrganizationDto
{
    public int OrganizationId { get; set; }
    public string? ProfileCode { get; set; }
}
