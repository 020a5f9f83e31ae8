namespace VeldaBex.PortalService.Dtos;

/// <summary>The open-tenders filter: a text in the title or description, publish and closure date ranges, a CPV code.</summary>
public class CompetitionSearchCriteria
{
    public string OrganizationName { get; set; } = string.Empty;
    public DateTime? FromPublishDate { get; set; }
    public DateTime? ToPublishDate { get; set; }
    public DateTime? FromClosureDate { get; set; }
    public DateTime? ToClosureDate { get; set; }
    public string CpvCode { get; set; } = string.Empty;
}
