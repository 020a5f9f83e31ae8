namespace VeldaBex.PortalService.Dtos;

/// <summary>The criteria of the user search and the page asked for.</summary>
public class SearchUserDto
{
    public string OrganizationName { get; set; } = string.Empty;
    public string FullName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    /// <summary>0 = any, otherwise (int)Enums.Status.</summary>
    public int UserStatusCode { get; set; }
    /// <summary>0 = all organisations.</summary>
    public int OrganizationId { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; } = 10;
}
