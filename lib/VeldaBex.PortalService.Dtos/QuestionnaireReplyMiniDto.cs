namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Short view of a questionnaire reply, with its title, last change date and status name.
/// </summary>
public class QuestionnaireReplyMiniDto
{
    public Guid ReplyCode { get; set; }
    public string QuestionnaireTitle { get; set; } = string.Empty;
    public DateTime ModifiedDate { get; set; }
    /// <summary>An Enums.ReplyStatusType name.</summary>
    public string Status { get; set; } = string.Empty;
}
