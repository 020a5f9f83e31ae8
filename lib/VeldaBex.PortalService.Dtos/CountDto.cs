namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Six counters of pending and delete-requested organisations and users. Each stays 0 unless the
/// server sets it.
/// </summary>
public class CountDto
{
    public int PendingOrganizations { get; set; }
    public int PendingUsers { get; set; }
    public int PendingUsersOrganizations { get; set; }
    public int RequestDeleteOrganizations { get; set; }
    public int RequestDeleteUsers { get; set; }
    public int RequestDeleteUsersOrganizations { get; set; }
}
