using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Scoring;

public interface IScoringCategoryService
{
    /// <summary>The customer's scoring categories with their texts per language.</summary>
    Task<List<ScoringCategoryDto>> GetScoringCategoriesAsync();
    /// <summary>The scoring category; null when there is none with that code.</summary>
    Task<ScoringCategoryDto?> GetScoringCategoryAsync(Guid scoringCategoryCode);
    /// <summary>Creates a scoring category; its new code, or null when it was refused (no title in the fallback language).</summary>
    Task<Guid?> CreateScoringCategoryAsync(ScoringCategoryDto category);
    /// <summary>Saves a scoring category with all its localizations; false when it was refused.</summary>
    Task<bool> UpdateScoringCategoryAsync(ScoringCategoryDto category);
    Task<bool> DeleteScoringCategoryAsync(Guid scoringCategoryCode);
    /// <summary>The languages of the customer.</summary>
    Task<List<LanguageDto>> GetLanguagesAsync(string tenant);
    /// <summary>Every scoring category with the organisation's rating in it (0 when not rated).</summary>
    Task<List<ScoringEntryDto>> GetScoringEntriesAsync(string organizationIdentifier);
    Task<bool> SaveScoringEntriesAsync(string organizationIdentifier, List<ScoringEntryDto> entries);
}
