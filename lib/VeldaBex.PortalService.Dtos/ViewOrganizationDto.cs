/*
 * A lighter form of OrganizationDto for lists, adding HasBeenInvited and a string Identifier.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>An organisation as listed.</summary>
public class ViewOrganizationDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string RegistrationNumber { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public bool HasBeenInvited { get; set; }
    /// <summary>
    /// This is an IEnumerable here, while OrganizationDto holds it as a List.
    /// </summary>
    public IEnumerable<string> CustomerCategoriesPartyCodes { get; set; } = new List<string>();
    public bool IsFromGlobalDirectory { get; set; }
    public string Identifier { get; set; } = string.Empty;
}
