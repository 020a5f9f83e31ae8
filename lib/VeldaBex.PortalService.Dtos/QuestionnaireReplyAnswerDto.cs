/*
 * A supplier's answer, held as a string, a number, an attachment id or a file.
 */
namespace VeldaBex.PortalService.Dtos;

public class QuestionnaireReplyAnswerDto
{
    /// <summary>An Enums.AnswerApprovalStatusType name.</summary>
    public string AnswerApprovalStatus { get; set; } = string.Empty;
    /// <summary>
    /// ReplyAnswerCode is nullable, unlike the codes that are always set.
    /// </summary>
    public Guid? ReplyAnswerCode { get; set; }
    public string AnswerStringValue { get; set; } = string.Empty;
    /// <summary>
    /// The numeric value and the attachment id are nullable, so an answer may carry only the
    /// string.
    /// </summary>
    public decimal? AnswerNumValue { get; set; }
    public int? AttachmentId { get; set; }
    public QuestionnaireAnswerFileDto? File { get; set; }
}
