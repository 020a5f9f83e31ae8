namespace VeldaBex.PortalService.Dtos;

/// <summary>The rating of an organisation in one scoring category.</summary>
public class ScoringEntryDto
{
    public Guid ScoringCategoryCode { get; set; }
    public List<ScoringCategoryLocalizationDto> ScoringCategoryLocalizations { get; set; } = new();
    public int Rating { get; set; }
}
