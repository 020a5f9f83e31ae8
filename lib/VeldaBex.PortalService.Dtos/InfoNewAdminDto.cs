/*
 * Plain data holder for one announcement or policy text: visibility flags, access level, section,
 * category, timestamps and the per-language texts.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>An announcement, or a terms / policy text, with one localization per language.</summary>
public class InfoNewAdminDto
{
    public int Id { get; set; }
    public bool IsPublic { get; set; }
    public bool IsPrivate { get; set; }
    public bool IsActive { get; set; }
    public bool AnchoredHomePage { get; set; }
    public int AccessLevel { get; set; }
    public int Section { get; set; }
    public string Category { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    /// <summary>
    /// Starts as an empty list, so a new instance never has null localizations.
    /// </summary>
    public List<InfoNewAdminLocalizationDto> Localizations { get; set; } = new();
}
