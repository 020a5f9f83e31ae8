namespace VeldaBex.PortalService.Dtos;

/// <summary>A company profile (legal entity type); ProfileCode is empty until saved.</summary>
public class CompanyProfileDto
{
    public List<CompanyProfileLocalizationDto> CompanyProfileLocalizations { get; set; } = new();
    public string? ProfileCode { get; set; }
    /// <summary>The questionnaires an organisation of this profile must answer.</summary>
    public List<Guid> QuestionnaireCodes { get; set; } = new();
}
