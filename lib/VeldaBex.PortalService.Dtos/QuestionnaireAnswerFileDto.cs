namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Name and size of a file attached to a questionnaire answer.
/// </summary>
public class QuestionnaireAnswerFileDto
{
    public string FileName { get; set; } = string.Empty;
    /// <summary>In bytes.</summary>
    public long FileSize { get; set; }
}
