/*
 * UserService.GetInvitationAdminAsync returns one of these, or null on 204 or 404. Address starts
 * as an empty AddressDto.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>The administrator of an invited organisation.</summary>
public class InvitationAdminDto
{
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public AddressDto Address { get; set; } = new();
}
