namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Summary of a questionnaire, with a nullable code and date and its available languages as
/// strings.
/// </summary>
public class QuestionnaireInfoDto
{
    public Guid? QuestionnaireCode { get; set; }
    public string QuestionnareTitle { get; set; } = string.Empty;
    public DateTime? LastUpdateDate { get; set; }
    public IEnumerable<string> AvaliableLanguages { get; set; } = new List<string>();
}
