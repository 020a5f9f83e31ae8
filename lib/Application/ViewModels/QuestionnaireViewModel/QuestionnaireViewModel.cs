/*
 * Walks a supplier through a questionnaire reply as a path of questions. InitializeModel flattens
 * every section's questions into one list ordered by SortOrder, gives each an answer object, and
 * shows the first. Next and Back move along QuestionsList, which works as a stack of visited
 * questions; Show refreshes the state for the current question. StoreAnswer must run before
 * leaving a question, because multiple-choice picks live only in SelectedOptions until then.
 * Submit saves the whole reply, either as a draft or handed in.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Questionnaire;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.QuestionnaireViewModel;

/// <summary>A supplier answers a questionnaire one question at a time, following the branches of single choices.</summary>
public class QuestionnaireViewModel
{
    /// <summary>The largest answer file when the configuration names none ("MaxFileSize", in bytes).</summary>
    private const long DefaultMaxFileSize = 10 * 1024 * 1024;

    private readonly IQuestionnairesService _questionnairesService;
    private readonly IAttachmentService _attachmentService;
    private readonly IConfiguration _configuration;
    /// <summary>
    /// Holds the same question objects as QuestionnaireToAnswer's sections, so answers written
    /// through it are part of the reply that Submit saves. Sorted by SortOrder, it is searched for
    /// the next question and for branch targets.
    /// </summary>
    private List<QuestionnaireReplyQuestionDto> _questions = new();
    private string _languageCode = string.Empty;

    public QuestionnaireViewModel(IQuestionnairesService questionnairesService, IAttachmentService attachmentService, IConfiguration configuration)
    {
        _questionnairesService = questionnairesService;
        _attachmentService = attachmentService;
        _configuration = configuration;
    }

    public SupplierReplyDto QuestionnaireToAnswer { get; private set; } = new();
    /// <summary>The questions shown so far, the current one last.</summary>
    public List<QuestionnaireReplyQuestionDto> QuestionsList { get; private set; } = new();
    /// <summary>
    /// Stays null until InitializeModel finds at least one question; Next and PostFileToWebAPI
    /// expect it to be set.
    /// </summary>
    public QuestionnaireReplyQuestionDto QuestionToShow { get; private set; }
    public ReplySectionDto SectionToShow { get; private set; } = new();
    public int MaxSortOrder { get; private set; }
    public double percentageCompleted { get; set; }
    /// <summary>No question follows the one shown.</summary>
    public bool LastQuestion { get; private set; }
    public bool EndQuestionnaire { get; set; }
    public bool IsTemporarySaved { get; private set; }
    /// <summary>The options picked in a multiple choice, kept in its answer joined with "|".</summary>
    public IEnumerable<string> SelectedOptions { get; set; } = new List<string>();
    public IBrowserFile? File { get; set; }
    public AttachmentCategoryDTO SellectedAttachmentcategoryDto { get; set; } = new();
    public DateTime? FileExpirationDate { get; set; }

    /// <summary>Loads the organisation's reply in the UI language; an unknown code leaves no question to show.</summary>
    public async Task InitializeModel(string qCode)
    {
        // A code that isn't a Guid leaves the model empty.
        if (!Guid.TryParse(qCode, out var code)) return;
        _languageCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        var reply = await _questionnairesService.GetQuestionnaireToAnswerAsync(code, _languageCode);
        if (reply is null) return;
        QuestionnaireToAnswer = reply;
        _questions = reply.ReplySections.SelectMany(s => s.QuestionnaireReplyQuestionDtos ?? Enumerable.Empty<QuestionnaireReplyQuestionDto>()).OrderBy(q => q.SortOrder).ToList();
        // Every question gets an answer object, so later code can write to
        // QuestionnaireReplyAnswer without null checks.
        foreach (var question in _questions) question.QuestionnaireReplyAnswer ??= new QuestionnaireReplyAnswerDto();
        if (_questions.Count == 0) return;
        MaxSortOrder = _questions.Max(q => q.SortOrder);
        await Show(_questions[0]);
        QuestionsList = new List<QuestionnaireReplyQuestionDto> { QuestionToShow };
    }

    public async Task PostFileToWebAPI()
    {
        if (File is null) return;
        using var stream = new MemoryStream();
        // The limit comes from "MaxFileSize" or the 10 MiB default; reading a larger file throws
        // from OpenReadStream.
        await File.OpenReadStream(_configuration.GetValue<long?>("MaxFileSize") ?? DefaultMaxFileSize).CopyToAsync(stream);
        // Rewinds the buffer so the upload reads it from the start.
        stream.Position = 0;
        var attachmentId = await _questionnairesService.UploadAnswerFileAsync(stream, File.Name, File.ContentType);
        // A failed upload (null id) leaves the current answer as it was.
        if (attachmentId is null) return;
        // AttachmentId is the field IsMissing checks for an upload question.
        QuestionToShow.QuestionnaireReplyAnswer.AttachmentId = attachmentId;
        QuestionToShow.QuestionnaireReplyAnswer.File = new QuestionnaireAnswerFileDto { FileName = File.Name, FileSize = File.Size };
    }

    /// <summary>Moves on unless a required answer is empty: to the branch of the chosen option, else to the next question.</summary>
    public async Task Next()
    {
        // Stores the multiple-choice picks first, so the required check sees the current
        // selection.
        StoreAnswer();
        if (IsMissing(QuestionToShow)) return;
        var next = NextQuestion(QuestionToShow);
        // Past the last question nothing changes and the current question stays shown.
        if (next is null) return;
        await Show(next);
        QuestionsList.Add(next);
    }

    public async Task Back()
    {
        StoreAnswer();
        // On the first question there is nothing to go back to.
        if (QuestionsList.Count < 2) return;
        QuestionsList.RemoveAt(QuestionsList.Count - 1);
        // Show restores SelectedOptions from the stored answer of the question returned to.
        await Show(QuestionsList[^1]);
    }

    /// <summary>Keeps the answers: a draft, or handed in when every required answer on the way is given.</summary>
    public async Task<bool> Submit(bool isTemporarySaved)
    {
        StoreAnswer();
        // Only questions on the visited path are checked, so required questions on branches that
        // were skipped don't block hand-in. A draft skips the check entirely.
        if (!isTemporarySaved && QuestionsList.Any(IsMissing)) return false;
        IsTemporarySaved = isTemporarySaved;
        return await _questionnairesService.SaveQuestionnaireReplyAsync(QuestionnaireToAnswer, _languageCode, isTemporarySaved);
    }

    private async Task Show(QuestionnaireReplyQuestionDto question)
    {
        QuestionToShow = question;
        // First throws if no section holds the question; questions taken from _questions always
        // have one.
        SectionToShow = QuestionnaireToAnswer.ReplySections.First(s => s.QuestionnaireReplyQuestionDtos?.Contains(question) == true);
        // A question is last when no question has a higher SortOrder; a branch jump is not taken
        // into account.
        LastQuestion = _questions.All(q => q.SortOrder <= question.SortOrder);
        // For example, a stored "A|C" becomes the picks A and C.
        SelectedOptions = question.QuestionType == nameof(QuestionnaireQuestionType.MultipleChoice) && !string.IsNullOrEmpty(question.QuestionnaireReplyAnswer.AnswerStringValue)
            ? question.QuestionnaireReplyAnswer.AnswerStringValue.Split('|').ToList() : new List<string>();
        // Clears the chosen file so it doesn't carry over to another question.
        File = null;
        // The category is fetched only for an upload question with a category code; other
        // questions leave the previous value in place.
        if (question.QuestionType == nameof(QuestionnaireQuestionType.AttachmentUpload) && question.AttachmentCategoryCode is { } category)
            SellectedAttachmentcategoryDto = await _attachmentService.GetSingleAttachmentCategory(category) ?? new AttachmentCategoryDTO();
    }

    private void StoreAnswer()
    {
        if (QuestionToShow?.QuestionType == nameof(QuestionnaireQuestionType.MultipleChoice))
            QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue = string.Join("|", SelectedOptions ?? Enumerable.Empty<string>());
    }

    private QuestionnaireReplyQuestionDto? NextQuestion(QuestionnaireReplyQuestionDto question)
    {
        // A single choice branches only when the chosen option's text matches the answer, that
        // option has a GoToQuestionCode, and the target exists. The target may have a lower
        // SortOrder than the current question.
        if (question.QuestionType == nameof(QuestionnaireQuestionType.SingleChoice)
            && question.QuestionnaireQuestionOptions?.FirstOrDefault(o => o.QuestionOptionText == question.QuestionnaireReplyAnswer.AnswerStringValue)?.GoToQuestionCode is { } target
            && _questions.FirstOrDefault(q => q.QuestionCode == target) is { } branch)
            return branch;
        // Because _questions is sorted, this is the question with the next higher SortOrder, or
        // null at the end.
        return _questions.FirstOrDefault(q => q.SortOrder > question.SortOrder);
    }

    /// <summary>A required question whose answer is empty.</summary>
    private static bool IsMissing(QuestionnaireReplyQuestionDto question)
    {
        // A question that isn't required is never missing.
        if (!question.IsRequired) return false;
        var answer = question.QuestionnaireReplyAnswer;
        return question.QuestionType switch
        {
            nameof(QuestionnaireQuestionType.Numeric) => answer.AnswerNumValue is null,
            nameof(QuestionnaireQuestionType.AttachmentUpload) => answer.AttachmentId is null,
            nameof(QuestionnaireQuestionType.AttachmentDownload) => false,
            _ => string.IsNullOrWhiteSpace(answer.AnswerStringValue),
        };
    }
}
