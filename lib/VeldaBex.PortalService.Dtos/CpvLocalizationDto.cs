namespace VeldaBex.PortalService.Dtos;

/// <summary>A localized description of a CPV category.</summary>
public class CpvLocalizationDto
{
    public string Description { get; set; } = string.Empty;
}
