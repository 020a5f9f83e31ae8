/*
 * Plain data holder for one supplier's questionnaire reply: its sections, status name, optional
 * reply code and the questionnaire it answers.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>A supplier's reply to a questionnaire.</summary>
public class SupplierReplyDto
{
    public IEnumerable<ReplySectionDto> ReplySections { get; set; } = new List<ReplySectionDto>();
    /// <summary>An Enums.ReplyStatusType name.</summary>
    public string Status { get; set; } = string.Empty;
    /// <summary>
    /// Nullable, unlike QuestionnaireCode, so it may be absent.
    /// </summary>
    public Guid? ReplyCode { get; set; }
    public Guid QuestionnaireCode { get; set; }
    public string QuestionnaireTitle { get; set; } = string.Empty;
}
