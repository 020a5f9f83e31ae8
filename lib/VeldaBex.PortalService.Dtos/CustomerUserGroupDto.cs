namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A user group. SaveCustomerUserGroup sends one with only SystemCode set.
/// </summary>
public class CustomerUserGroupDto
{
    public string SystemCode { get; set; } = string.Empty;
    public Guid CustomerUserGroupCode { get; set; }
}
