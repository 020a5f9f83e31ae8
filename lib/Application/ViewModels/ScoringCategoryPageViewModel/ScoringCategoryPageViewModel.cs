using Application.Services.Common;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Scoring;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.ScoringCategoryPageViewModel;

/// <summary>The scoring categories the staff rate suppliers in, with their title and help notes per language.</summary>
public class ScoringCategoryPageViewModel
{
    private readonly IScoringCategoryService _scoringCategoryService;
    private readonly ApiOptions _apiOptions;

    public ScoringCategoryPageViewModel(IConfiguration configuration, IScoringCategoryService scoringCategoryService, ApiOptions apiOptions)
    {
        _scoringCategoryService = scoringCategoryService;
        _apiOptions = apiOptions;
    }

    /// <summary>The page holds the same list and removes from it.</summary>
    public List<ScoringCategoryDto> ScoringCategoryDtoList { get; set; } = new();
    public List<LanguageDto> LanguageDtoList { get; set; } = new();

    public async Task InitializeModel()
    {
        ScoringCategoryDtoList = await _scoringCategoryService.GetScoringCategoriesAsync();
        LanguageDtoList = await _scoringCategoryService.GetLanguagesAsync(_apiOptions.xTenant);
    }

    public ScoringCategoryLocalizationDto FillNewScoringCategoryLocalizationDto(string languageCode) => new() { LanguageCode = languageCode };

    /// <summary>A category not yet saved (empty code), with one localization in the culture's two-letter language.</summary>
    public Task<ScoringCategoryDto> FillNewCategory(string cultureName) => Task.FromResult(new ScoringCategoryDto
    {
        ScoringCategoryCode = Guid.Empty,
        ScoringCategoryLocalizations = new() { FillNewScoringCategoryLocalizationDto(cultureName[..2]) },
    });

    /// <summary>Adds the category to the list only; the page's Save creates or updates it.</summary>
    public Task AddNewCategory(ScoringCategoryDto dto)
    {
        ScoringCategoryDtoList.Add(dto);
        return Task.CompletedTask;
    }

    public async Task<bool> CheckScoringCategoryExists(Guid code)
        => code != Guid.Empty && await _scoringCategoryService.GetScoringCategoryAsync(code) != null;

    /// <summary>Creates the category and keeps its new code; a refused one keeps its empty code.</summary>
    public async Task SaveNewCategory(ScoringCategoryDto dto)
    {
        if (await _scoringCategoryService.CreateScoringCategoryAsync(dto) is { } code) dto.ScoringCategoryCode = code;
    }

    public async Task UpdateCategory(ScoringCategoryDto dto) => await _scoringCategoryService.UpdateScoringCategoryAsync(dto);

    public async Task DeleteCategory(ScoringCategoryDto dto)
    {
        if (dto.ScoringCategoryCode != Guid.Empty) await _scoringCategoryService.DeleteScoringCategoryAsync(dto.ScoringCategoryCode);
        ScoringCategoryDtoList.Remove(dto);
    }
}
