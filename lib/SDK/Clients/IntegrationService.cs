/*
 * Reads all integration settings and updates one at a time, addressed by its Id. Both pass the
 * caller's cancellation token through to the HTTP call, and a null read becomes an empty list.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Integration;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Integration;

public class IntegrationService : IIntegrationService
{
    private readonly HttpClient _http;

    public IntegrationService(HttpClient http) => _http = http;

    public async Task<List<IntegrationSettingDto>> GetIntergationSettingssAsync(CancellationToken cancellationToken)
        => await _http.GetOrDefaultAsync<List<IntegrationSettingDto>>("api/integration-settings", cancellationToken) ?? new();

    public async Task<bool> UpdateIntegrationSettingAsync(IntegrationSettingDto integrationSetting, CancellationToken cancellationToken)
        => (await _http.PutAsJsonAsync($"api/integration-settings/{integrationSetting.Id}", integrationSetting, cancellationToken)).IsSuccessStatusCode;
}
