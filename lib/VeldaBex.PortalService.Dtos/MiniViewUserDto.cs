/*
 * The fields an administrator's form edits, including organisation, address and an optional user
 * group.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>A user as edited by an administrator.</summary>
public class MiniViewUserDto
{
    public int Id { get; set; }
    /// <summary>
    /// UserId is a string, separate from the numeric Id.
    /// </summary>
    public string UserId { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
    public string CcmUsername { get; set; } = string.Empty;
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string JobTitle { get; set; } = string.Empty;
    public int OrganizationId { get; set; }
    public string OrganizationName { get; set; } = string.Empty;
    public AddressDto Address { get; set; } = new();
    /// <summary>
    /// UserGroup is null when the server sends none.
    /// </summary>
    public CustomerUserGroupDto? UserGroup { get; set; }
    /// <summary>"Active", "Inactive" or "Pending" (waiting for an administrator).</summary>
    public string Status { get; set; } = string.Empty;
}
