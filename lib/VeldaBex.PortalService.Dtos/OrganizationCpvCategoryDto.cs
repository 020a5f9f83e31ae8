namespace VeldaBex.PortalService.Dtos;

/// <summary>A CPV code of the catalogue tree, checked when the organisation works in it.</summary>
public class OrganizationCpvCategoryDto
{
    public string Code { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    /// <summary>The CpvCategoryGroupDto.Id the code is filed under.</summary>
    public string GroupId { get; set; } = string.Empty;
    public bool Checked { get; set; }
    public List<OrganizationCpvCategoryDto> Children { get; set; } = new();
}
