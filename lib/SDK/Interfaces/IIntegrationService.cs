using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Integration;

public interface IIntegrationService
{
    /// <summary>Every integration setting of the customer.</summary>
    Task<List<IntegrationSettingDto>> GetIntergationSettingssAsync(CancellationToken cancellationToken);
    /// <summary>Saves a setting's address and whether it is on; false when it failed.</summary>
    Task<bool> UpdateIntegrationSettingAsync(IntegrationSettingDto integrationSetting, CancellationToken cancellationToken);
}
