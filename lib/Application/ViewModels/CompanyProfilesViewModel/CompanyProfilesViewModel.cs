/*
 * Manages company profiles. InitializeModel loads the profiles, the tenant's languages and the
 * questionnaires. SelectCompanyProfile picks a profile and shows the loaded questionnaires whose
 * codes it lists. SelectQuestionnaire writes a changed choice back into the profile's codes, so
 * Upsert saves it with the profile. Upsert creates a profile that has no code yet and updates one
 * that has.
 */
using Application.Services.Common;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Category;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Questionnaire;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.CompanyProfilesViewModel;

/// <summary>The company profiles (legal entity types): their titles per language and the questionnaires each requires.</summary>
public class CompanyProfilesViewModel
{
    private readonly ICompanyProfilesService _companyProfilesService;
    private readonly ISupplierCategoriesService _supplierCategoriesService;
    private readonly ApiOptions _apiOptions;
    private readonly IQuestionnairesService _questionnairesService;
    private readonly string _selectedLanguage;

    public CompanyProfilesViewModel(IConfiguration configuration, ICompanyProfilesService companyProfilesService, ISupplierCategoriesService supplierCategoriesService,
        ApiOptions apiOptions, IQuestionnairesService questionnairesService, string selectedLanguage)
    {
        _companyProfilesService = companyProfilesService;
        _supplierCategoriesService = supplierCategoriesService;
        _apiOptions = apiOptions;
        _questionnairesService = questionnairesService;
        _selectedLanguage = selectedLanguage;
    }

    public List<CompanyProfileDto> CompanyProfileDtoList { get; private set; } = new();
    public List<LanguageDto> LanguageDtoList { get; private set; } = new();
    public List<QuestionnaireDto> QuestionnaireDtoList { get; private set; } = new();
    public CompanyProfileDto SelectedCompanyProfileDto { get; private set; } = new();
    public IEnumerable<QuestionnaireDto> SelectedQuestionnaireDtoList { get; private set; } = new List<QuestionnaireDto>();

    public async Task InitializeModel()
    {
        CompanyProfileDtoList = await _companyProfilesService.GetCompanyProfilesAsync();
        // Languages are fetched for the tenant named in ApiOptions.xTenant.
        LanguageDtoList = await _supplierCategoriesService.GetLanguagesAsync(_apiOptions.xTenant);
        // A questionnaire with no code gets Guid.Empty.
        QuestionnaireDtoList = (await _questionnairesService.GetQuestionnairesInfoAsync(_selectedLanguage))
            .Select(q => new QuestionnaireDto { QuestionnaireCode = q.QuestionnaireCode ?? Guid.Empty, QuestionnaireTitle = q.QuestionnareTitle }).ToList();
    }

    /// <summary>Selects the profile (the first one for null) and the questionnaires it requires.</summary>
    public CompanyProfileDto SelectCompanyProfile(CompanyProfileDto? profile)
    {
        // A null argument needs a loaded, non-empty profile list, because First throws on an empty
        // one.
        SelectedCompanyProfileDto = profile ?? CompanyProfileDtoList.First();
        // Codes on the profile that match no loaded questionnaire are simply not shown.
        SelectedQuestionnaireDtoList = QuestionnaireDtoList.Where(q => SelectedCompanyProfileDto.QuestionnaireCodes.Contains(q.QuestionnaireCode)).ToList();
        return SelectedCompanyProfileDto;
    }

    public void SelectQuestionnaire(List<QuestionnaireDto> list)
    {
        SelectedQuestionnaireDtoList = list;
        // Changes the selected profile object itself, so the change is saved only when that
        // profile is passed to Upsert.
        SelectedCompanyProfileDto.QuestionnaireCodes = list.Select(q => q.QuestionnaireCode).ToList();
    }

    public CompanyProfileLocalizationDto FillNewCompanyProfileLocalizationDto(string languageCode) => new() { LanguageCode = languageCode };

    /// <summary>Creates the profile when it has no code yet (and keeps the new code), else updates it.</summary>
    public async Task<bool> Upsert(CompanyProfileDto dto)
    {
        if (!string.IsNullOrEmpty(dto.ProfileCode)) return await _companyProfilesService.UpdateCompanyProfileAsync(dto);
        var code = await _companyProfilesService.CreateCompanyProfileAsync(dto);
        // A null code means creation failed, and the dto keeps its empty code.
        if (code is null) return false;
        // With the code stored, a second save updates this profile instead of creating another.
        dto.ProfileCode = code;
        return true;
    }

    public Task<bool> Delete(CompanyProfileDto dto) => _companyProfilesService.DeleteCompanyProfileAsync(dto.ProfileCode);
}
