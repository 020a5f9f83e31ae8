namespace VeldaBex.PortalService.Dtos;

/// <summary>The back-end's answer to a registration.</summary>
public class OrganizationCreationResponseDto
{
    public bool success { get; set; }
    /// <summary>The new organisation's id.</summary>
    public int id { get; set; }
    /// <summary>The user name of the new organisation's administrator.</summary>
    public string username { get; set; } = string.Empty;
}
