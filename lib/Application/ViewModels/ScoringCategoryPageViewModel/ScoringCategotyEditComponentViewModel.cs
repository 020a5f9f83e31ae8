/*
 * Loads the scoring entries of one organisation through IScoringCategoryService and writes the
 * same list back on save. InitializeModel stores the organisation identifier and replaces the
 * list. Save sends that stored identifier with the list as it stands, so InitializeModel must run
 * first, and any edits made to the entries in between are what gets saved.
 */
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Scoring;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.ScoringCategoryPageViewModel;

/// <summary>The rating of one organisation in each scoring category.</summary>
public class ScoringCategotyEditComponentViewModel
{
    private readonly IScoringCategoryService _scoringCategoryService;
    /// <summary>
    /// Set only by InitializeModel; Save reads it so that the entries are written to the
    /// organisation they were loaded for.
    /// </summary>
    private string _organizationIdentifier = string.Empty;

    public ScoringCategotyEditComponentViewModel(IScoringCategoryService scoringCategoryService, IConfiguration configuration)
    {
        _scoringCategoryService = scoringCategoryService;
    }

    public List<ScoringEntryDto> ScoringEntryDtoListForSelectedOrganization { get; set; } = new();

    /// <summary>The organisation is found by its identifier; the id is not used.</summary>
    public async Task InitializeModel(int organizationId, string selectedOrganizationIdentifier)
    {
        _organizationIdentifier = selectedOrganizationIdentifier;
        ScoringEntryDtoListForSelectedOrganization = await _scoringCategoryService.GetScoringEntriesAsync(selectedOrganizationIdentifier);
    }

    public async Task Save()
        => await _scoringCategoryService.SaveScoringEntriesAsync(_organizationIdentifier, ScoringEntryDtoListForSelectedOrganization);
}
