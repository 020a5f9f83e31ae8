namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A section of a reply, as a nullable sequence of questions.
/// </summary>
public class ReplySectionDto
{
    public IEnumerable<QuestionnaireReplyQuestionDto>? QuestionnaireReplyQuestionDtos { get; set; }
}
