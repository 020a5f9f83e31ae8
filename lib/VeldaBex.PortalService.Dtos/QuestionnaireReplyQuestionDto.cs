/*
 * Carries a question's type, text, options, header and footer. The answer is in
 * QuestionnaireReplyAnswer, which is null when none is sent.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>A question of a questionnaire, with the supplier's answer.</summary>
public class QuestionnaireReplyQuestionDto
{
    /// <summary>An Enums.QuestionnaireQuestionType name.</summary>
    public string QuestionType { get; set; } = string.Empty;
    public string QuestionValue { get; set; } = string.Empty;
    /// <summary>
    /// NeedsApproval is nullable, so null means the server sent no value.
    /// </summary>
    public bool? NeedsApproval { get; set; }
    public QuestionnaireReplyAnswerDto? QuestionnaireReplyAnswer { get; set; }
    /// <summary>
    /// Options may be null, so check before enumerating.
    /// </summary>
    public IEnumerable<QuestionnaireQuestionOptionDto>? QuestionnaireQuestionOptions { get; set; }
    public Guid? ReplyCode { get; set; }
    public int SortOrder { get; set; }
    public string Header { get; set; } = string.Empty;
    public string Footer { get; set; } = string.Empty;
    public Guid? AttachmentCategoryCode { get; set; }
    /// <summary>
    /// The download attachment id and file name come as a pair of nullable fields.
    /// </summary>
    public int? DownloadAttachmentId { get; set; }
    public string? DownloadAttachmentFileName { get; set; }
    public Guid QuestionCode { get; set; }
    /// <summary>An empty answer is refused.</summary>
    public bool IsRequired { get; set; }
}
