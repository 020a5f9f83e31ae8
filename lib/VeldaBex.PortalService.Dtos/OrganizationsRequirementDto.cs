namespace VeldaBex.PortalService.Dtos;

/// <summary>A questionnaire the supplier's organisation must answer.</summary>
public class OrganizationsRequirementDto
{
    public Guid? QuestionnaireCode { get; set; }
    public Guid? PrerequisiteQuestionnaireCode { get; set; }
    public bool IsCompleted { get; set; }
    /// <summary>-1 rejected, 0 pending approval, 1 approved; set once completed.</summary>
    public int? ApprovalStatus { get; set; }
    public string RequirementText { get; set; } = string.Empty;
    public string SelectedQuestionnaireTitle { get; set; } = string.Empty;
    public string SupplierRegistrySelectedLocalization { get; set; } = string.Empty;
    public IEnumerable<string>? QuestionsRejectedText { get; set; }
    public string RejectedReplyLanguageCode { get; set; } = string.Empty;
}
