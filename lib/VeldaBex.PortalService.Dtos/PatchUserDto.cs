/*
 * Body of the PATCH sent by UserService.UpdateUserNewAsync. Every property is serialised, so unset
 * strings go out empty instead of being left out.
 */
namespace VeldaBex.PortalService.Dtos;

public class PatchUserDto
{
    public string UserId { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
    public string CcmUsername { get; set; } = string.Empty;
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string JobTitle { get; set; } = string.Empty;
    public int OrganizationId { get; set; }
    /// <summary>
    /// OrgId is a string kept beside the numeric OrganizationId, and both are sent.
    /// </summary>
    public string OrgId { get; set; } = string.Empty;
    public bool IsProfileAdmin { get; set; }
    public AddressDto Address { get; set; } = new();
}
