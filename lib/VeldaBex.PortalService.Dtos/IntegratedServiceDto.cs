namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Description of an integrated service, embedded in IntegrationSettingDto.
/// </summary>
public class IntegratedServiceDto
{
    public string Description { get; set; } = string.Empty;
}
