using SDK.Interfaces.Language;
using SDK.Interfaces.Questionnaire;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.QuestionnaireViewModel;

/// <summary>One questionnaire in the editor: its title and questions per customer language, their options and branches.</summary>
public class EditQuestionnaireViewModel
{
    private readonly IQuestionnairesService _questionnairesService;
    private readonly ILanguageService _languageService;

    public EditQuestionnaireViewModel(IQuestionnairesService questionnairesService, ILanguageService languageService)
    {
        _questionnairesService = questionnairesService;
        _languageService = languageService;
    }

    /// <summary>The question types a questionnaire is built from.</summary>
    public static readonly string[] QuestionTypes =
    {
        nameof(QuestionnaireQuestionType.Text), nameof(QuestionnaireQuestionType.Number), nameof(QuestionnaireQuestionType.SimpleList),
        nameof(QuestionnaireQuestionType.Files), nameof(QuestionnaireQuestionType.File), nameof(QuestionnaireQuestionType.None),
    };

    public QuestionnaireEditDto Questionnaire { get; private set; } = new();

    public List<LanguageDto> Languages { get; private set; } = new();

    /// <summary>The language whose texts the next-question choices show.</summary>
    public string LanguageCode { get; set; } = string.Empty;

    public IEnumerable<QuestionnaireQuestionDto> Questions => Questionnaire.Questions.Where(q => !q.IsDeleted).OrderBy(q => q.SortOrder);

    /// <summary>Loads the questionnaire (a new one for null) and gives it a title and texts in every customer language.</summary>
    public async Task InitializeModel(Guid? questionnaireCode)
    {
        await _languageService.GetCustomerLanguages();
        Languages = _languageService.CustomerLanguages;
        if (string.IsNullOrEmpty(LanguageCode)) LanguageCode = Languages.FirstOrDefault()?.Code ?? string.Empty;
        Questionnaire = (questionnaireCode is { } code ? await _questionnairesService.GetQuestionnaireAsync(code) : null) ?? new QuestionnaireEditDto();
        foreach (var language in Languages.Where(l => Questionnaire.Localizations.All(t => t.LanguageCode != l.Code)))
            Questionnaire.Localizations.Add(new QuestionnaireLocalizationDto { LanguageCode = language.Code });
        foreach (var question in Questionnaire.Questions) AddMissingLocalizations(question);
    }

    public QuestionnaireLocalizationDto GetTitle(string languageCode) => Questionnaire.Localizations.First(l => l.LanguageCode == languageCode);

    public QuestionnaireQuestionLocalizationDto GetLocalization(QuestionnaireQuestionDto question, string languageCode)
        => question.Localizations.First(l => l.LanguageCode == languageCode);

    /// <summary>A new text question at the end; its code is given now, so options can branch to it before it is saved.</summary>
    public QuestionnaireQuestionDto AddQuestion()
    {
        var question = new QuestionnaireQuestionDto
        {
            QuestionCode = Guid.NewGuid(),
            SortOrder = Questions.Select(q => q.SortOrder).DefaultIfEmpty(0).Max() + 1,
            QuestionType = nameof(QuestionnaireQuestionType.Text),
        };
        AddMissingLocalizations(question);
        Questionnaire.Questions.Add(question);
        return question;
    }

    /// <summary>Drops the question and numbers the rest again; branches to it go nowhere.</summary>
    public void RemoveQuestion(QuestionnaireQuestionDto question)
    {
        question.IsDeleted = true;
        var order = 1;
        foreach (var remaining in Questions.ToList()) remaining.SortOrder = order++;
        foreach (var option in Questions.SelectMany(q => q.Localizations).SelectMany(l => l.QuestionOptions).Where(o => o.GoToQuestionCode == question.QuestionCode))
            option.GoToQuestionCode = null;
    }

    /// <summary>Whether the question's answer is picked from options.</summary>
    public static bool HasOptions(QuestionnaireQuestionDto question)
        => question.QuestionType is nameof(QuestionnaireQuestionType.SimpleList) or nameof(QuestionnaireQuestionType.Files);

    /// <summary>The questions after this one: where an option may branch to.</summary>
    public IEnumerable<NextQuestion> GetNextQuestions(Guid questionCode)
    {
        var sortOrder = Questions.FirstOrDefault(q => q.QuestionCode == questionCode)?.SortOrder ?? int.MaxValue;
        return Questions.Where(q => q.SortOrder > sortOrder).Select(ToNextQuestion).ToList();
    }

    public string GetSelectedGoToQuestionText(Guid? code)
        => Questions.FirstOrDefault(q => code is not null && q.QuestionCode == code) is { } question
            ? $"{question.SortOrder}. {ToNextQuestion(question).QuestionText}" : string.Empty;

    /// <summary>Saves the questionnaire; false when it has no title or the server refuses it.</summary>
    public async Task<bool> Save()
    {
        if (Questionnaire.Localizations.All(l => string.IsNullOrWhiteSpace(l.Title))) return false;
        var code = await _questionnairesService.SaveQuestionnaireAsync(Questionnaire);
        if (code is null) return false;
        Questionnaire.QuestionnaireCode = code;
        return true;
    }

    private NextQuestion ToNextQuestion(QuestionnaireQuestionDto question) => new()
    {
        QuestionCode = question.QuestionCode,
        SortOrder = question.SortOrder,
        QuestionText = question.Localizations.FirstOrDefault(l => l.LanguageCode == LanguageCode)?.QuestionText ?? string.Empty,
    };

    private void AddMissingLocalizations(QuestionnaireQuestionDto question)
    {
        foreach (var language in Languages.Where(l => question.Localizations.All(t => t.LanguageCode != l.Code)))
            question.Localizations.Add(new QuestionnaireQuestionLocalizationDto { LanguageCode = language.Code });
    }

    /// <summary>A question an option can branch to.</summary>
    public class NextQuestion
    {
        public Guid? QuestionCode { get; set; }
        public int SortOrder { get; set; }
        public string QuestionText { get; set; } = string.Empty;
    }
}
