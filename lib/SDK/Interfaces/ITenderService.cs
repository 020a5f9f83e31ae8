using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Tender;

public interface ITenderService
{
    /// <summary>The open tenders that match the criteria.</summary>
    Task<List<TenderDto>> GetOpenTendersAsync(CompetitionSearchCriteria criteria);
}
