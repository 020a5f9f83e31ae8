/*
 * One answer option of a question, ordered by SortOrder.
 */
namespace VeldaBex.PortalService.Dtos;

public class QuestionnaireQuestionOptionDto
{
    /// <summary>Guid.Empty until saved.</summary>
    public Guid QuestionnaireOptionCode { get; set; }
    public Guid QuestionCode { get; set; }
    public string QuestionOptionText { get; set; } = string.Empty;
    /// <summary>
    /// GoToQuestionCode, IsDeleted and Score are nullable, so null means the server sent no value.
    /// </summary>
    public Guid? GoToQuestionCode { get; set; }
    public int SortOrder { get; set; }
    public bool? IsDeleted { get; set; }
    public string QuestionOptionValue { get; set; } = string.Empty;
    public decimal? Score { get; set; }
}
