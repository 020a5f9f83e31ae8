namespace VeldaBex.PortalService.Dtos;

/// <summary>The back-end's answer to a registration.</summary>
public class OrganizationCreationResponseDto
{
    public bool success { get; set; }
    /// <summary>The new organisation's id.</summary>
    public int id { get; set; }
}
