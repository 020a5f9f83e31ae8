namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Has no members, so it serialises as an empty JSON object.
/// </summary>
public class MinimalUserDto
{
}
