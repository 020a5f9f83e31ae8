using VeldaBex.Common.Utilities.Enums;

namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// An organisation's status, held as both the enum value and its name.
/// </summary>
public class OrganizationStatusDto
{
    public Enums.Status Id { get; set; }
    /// <summary>The Enums.Status name.</summary>
    public string Name { get; set; } = string.Empty;
}
