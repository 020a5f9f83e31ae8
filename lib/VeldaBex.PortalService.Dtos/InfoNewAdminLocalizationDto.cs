namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// An info-news item's subject and body in one language. UpdatedAt is null when the server sends
/// none.
/// </summary>
public class InfoNewAdminLocalizationDto
{
    public string Subject { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public LanguageDto Language { get; set; } = new();
}
