namespace VeldaBex.PortalService.Dtos;

/// <summary>A questionnaire as its editor sees it: the title per language and the questions.</summary>
public class QuestionnaireEditDto
{
    /// <summary>Null until saved.</summary>
    public Guid? QuestionnaireCode { get; set; }
    public List<QuestionnaireLocalizationDto> Localizations { get; set; } = new();
    public List<QuestionnaireQuestionDto> Questions { get; set; } = new();
}
