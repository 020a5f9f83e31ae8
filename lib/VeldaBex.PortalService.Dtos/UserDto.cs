/*
 * UserService.GetCurrentUserAsync returns one of these, or null on 204 or 404.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>The signed-in user.</summary>
public class UserDto
{
    public int Id { get; set; }
    public string UserName { get; set; } = string.Empty;
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public int OrganizationId { get; set; }
    public string OrganizationName { get; set; } = string.Empty;
    /// <summary>
    /// IsSupplier and IsProfileAdmin are plain bools, so both are false when not sent.
    /// </summary>
    public bool IsSupplier { get; set; }
    public bool IsProfileAdmin { get; set; }
    /// <summary>
    /// Consents holds strings, and SettingsService.SaveConsent posts a single consent by its code.
    /// </summary>
    public List<string> Consents { get; set; } = new();
}
