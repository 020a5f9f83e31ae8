namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A registration number type, held only as its descriptions in each language.
/// </summary>
public class RegistrationNumberTypeDto
{
    public List<RegistrationNumberTypeLocalizationDto> RegistrationNumberTypeLocalizationsDtos { get; set; } = new();
}
