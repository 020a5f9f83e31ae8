using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Scoring;

public interface IScoringCategoryService
{
    /// <summary>Every scoring category with the organisation's rating in it (0 when not rated).</summary>
    Task<List<ScoringEntryDto>> GetScoringEntriesAsync(string organizationIdentifier);
    Task<bool> SaveScoringEntriesAsync(string organizationIdentifier, List<ScoringEntryDto> entries);
}
