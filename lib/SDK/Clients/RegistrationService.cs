/*
 * Client for self-registration and invitation-based registration on the public routes: number
 * types, VAT duplicate checks, organisation and user creation, and invitation status. Organisation
 * registration returns an empty OrganizationCreationResponseDto on failure rather than null, so
 * callers tell success from failure by its contents. User registration returns null instead.
 */
using System.Net.Http.Json;
using SDK.Interfaces.Registration;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Registration;

public class RegistrationService : IRegistrationService
{
    private readonly HttpClient _http;

    public RegistrationService(HttpClient http) => _http = http;

    public async Task<List<RegistrationNumberTypeDto>> GetRegistrationNumberTypesAsync()
        => await _http.GetOrDefaultAsync<List<RegistrationNumberTypeDto>>("public/registration-number-types") ?? new();

    public async Task<bool> CheckIfVatExistsAsync(int vatCountryId, string vatNumber)
        => await _http.GetOrDefaultAsync<bool>($"public/registration/vat-exists?vatCountryId={vatCountryId}&vatNumber={Uri.EscapeDataString(vatNumber)}");

    public async Task<OrganizationCreationResponseDto> RegisterOrganizationAsync(OrganizationRegistrationDto registration)
    {
        var response = await _http.PostAsJsonAsync("public/registration/organizations", registration);
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<OrganizationCreationResponseDto>() : new();
    }

    public async Task<List<OrganizationDto>> GetOrganizationsByVatAsync(int vatCountryId, string vatNumber)
        => await _http.GetOrDefaultAsync<List<OrganizationDto>>($"public/registration/organizations?vatCountryId={vatCountryId}&vatNumber={Uri.EscapeDataString(vatNumber)}") ?? new();

    public async Task<MiniViewUserDto?> RegisterUserAsync(MiniViewUserDto user)
    {
        var response = await _http.PostAsJsonAsync("public/registration/users", user);
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<MiniViewUserDto>() : null;
    }

    public async Task<bool> IsInvitationRegisteredAsync(string referenceCode)
        => await _http.GetOrDefaultAsync<bool>($"public/invitations/{Uri.EscapeDataString(referenceCode)}/registered");

    public async Task<OrganizationCreationResponseDto> RegisterInvitedOrganizationAsync(string referenceCode, OrganizationRegistrationDto registration)
    {
        var response = await _http.PostAsJsonAsync($"public/invitations/{Uri.EscapeDataString(referenceCode)}/registration", registration);
        // Same empty-DTO-on-failure contract as RegisterOrganizationAsync, posted under the
        // escaped invitation reference code.
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<OrganizationCreationResponseDto>() : new();
    }
}
