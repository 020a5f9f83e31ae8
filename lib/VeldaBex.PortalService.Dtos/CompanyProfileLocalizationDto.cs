namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Company profile text in one language, as held by OrganizationDto.ProfileLocList.
/// </summary>
public class CompanyProfileLocalizationDto
{
    public string LanguageCode { get; set; } = string.Empty;
    public string CompanyProfileText { get; set; } = string.Empty;
}
