namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// One language, with Code and Culture strings. Several lookups return lists of these.
/// </summary>
public class LanguageDto
{
    public int Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Culture { get; set; } = string.Empty;
}
