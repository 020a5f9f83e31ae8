namespace VeldaBex.PortalService.Dtos;

/// <summary>One page of the user search and how many users match in all.</summary>
public class SearchUserResultDto
{
    public List<MiniViewUserDto> Users { get; set; } = new();
    public int TotalCount { get; set; }
}
