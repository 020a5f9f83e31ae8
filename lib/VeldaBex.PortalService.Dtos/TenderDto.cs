/*
 * One tender as returned by TenderService.GetOpenTendersAsync. CpvCodes starts as an empty list.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>An open competition.</summary>
public class TenderDto
{
    public string CompetitionTitle { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public DateTime CompetitionSubmissionDate { get; set; }
    public DateTime CompetitionClosureDate { get; set; }
    public List<string> CpvCodes { get; set; } = new();
}
