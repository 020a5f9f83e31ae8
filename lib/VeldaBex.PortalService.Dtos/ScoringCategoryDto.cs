namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A scoring category's Guid code and its texts in each language.
/// </summary>
public class ScoringCategoryDto
{
    public Guid ScoringCategoryCode { get; set; }
    public List<ScoringCategoryLocalizationDto> ScoringCategoryLocalizations { get; set; } = new();
}
