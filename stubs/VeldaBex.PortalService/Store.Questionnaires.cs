// Stand-in for the portal's own back-end server (which cannot be had): the questions of the
// questionnaires and the organisations' replies with their answers and files, kept in memory.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    /// <summary>Seed replies get a code and a date; stored questions lose nothing of the seed.</summary>
    private void LoadQuestionnaires(Seed seed)
    {
        foreach (var questionnaire in Questionnaires) questionnaire.LastUpdateDate = DateTime.UtcNow.AddDays(-30);
        foreach (var reply in Replies)
        {
            if (reply.ReplyCode == Guid.Empty) reply.ReplyCode = Guid.NewGuid();
            reply.ModifiedDate = DateTime.UtcNow.AddDays(-7);
        }
    }

    public Questionnaire Questionnaire(Guid code) => Questionnaires.FirstOrDefault(q => q.QuestionnaireCode == code);
}

public partial class Questionnaire
{
    public DateTime LastUpdateDate { get; set; }
    /// <summary>The questions in the editor's vocabulary of question types, with text and options per language.</summary>
    public List<QuestionnaireQuestionDto> Questions { get; set; } = new();

    public string Title(string languageCode) => Titles.GetValueOrDefault(languageCode) ?? Titles.Values.FirstOrDefault() ?? string.Empty;
}

public partial class QuestionnaireReply
{
    public Guid ReplyCode { get; set; }
    /// <summary>Kept as a draft: not yet handed in, so not counted as completed.</summary>
    public bool IsTemporarySaved { get; set; }
    public DateTime ModifiedDate { get; set; }
    public List<StoredAnswer> Answers { get; set; } = new();
}

/// <summary>An answer to one question; an uploaded file is kept in the store's attachments (AttachmentId).</summary>
public class StoredAnswer : QuestionnaireReplyAnswerDto
{
    public Guid QuestionCode { get; set; }
}
