/*
 * Loads the open tenders that match CompetitionSearchCriteria into Tenders; each GetTenders call
 * replaces the previous results with a new query on the criteria as they stand.
 */
using SDK.Interfaces.Tender;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.CompetitionsViewModel;

/// <summary>The open tenders that match the search fields.</summary>
public class OpenCompetitionsViewModel
{
    private readonly ITenderService _tenderService;

    public OpenCompetitionsViewModel(ITenderService tenderService) => _tenderService = tenderService;

    public CompetitionSearchCriteria CompetitionSearchCriteria { get; set; } = new();
    public List<TenderDto> Tenders { get; set; } = new();

    public async Task GetTenders() => Tenders = await _tenderService.GetOpenTendersAsync(CompetitionSearchCriteria);
}
