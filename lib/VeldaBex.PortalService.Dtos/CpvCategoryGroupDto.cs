namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A CPV category group, whose Id is a string. SettingsService lists them.
/// </summary>
public class CpvCategoryGroupDto
{
    public string Id { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
}
