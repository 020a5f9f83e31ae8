/*
 * Name of an action event, embedded in IntegrationSettingDto.
 */
namespace VeldaBex.PortalService.Dtos;

public class ActionEventDto
{
    public string Name { get; set; } = string.Empty;
}
