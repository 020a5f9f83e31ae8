namespace VeldaBex.PortalService.Dtos;

/// <summary>A question of a questionnaire as its editor sees it: the text and the options per language.</summary>
public class QuestionnaireQuestionDto
{
    public Guid QuestionCode { get; set; }
    public int SortOrder { get; set; }
    /// <summary>An Enums.QuestionnaireQuestionType name of the editor's set (Text, Number, SimpleList, Files, File, None).</summary>
    public string QuestionType { get; set; } = string.Empty;
    public bool IsRequired { get; set; }
    public bool NeedsApproval { get; set; }
    public bool IsDeleted { get; set; }
    public List<QuestionnaireQuestionLocalizationDto> Localizations { get; set; } = new();
}
