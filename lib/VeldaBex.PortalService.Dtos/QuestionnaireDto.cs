namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A questionnaire's code and title.
/// </summary>
public class QuestionnaireDto
{
    public Guid QuestionnaireCode { get; set; }
    public string QuestionnaireTitle { get; set; } = string.Empty;
}
