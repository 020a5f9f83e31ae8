namespace VeldaBex.PortalService.Dtos;

public class QuestionnaireDto
{
    public string QuestionnaireTitle { get; set; } = string.Empty;
}
