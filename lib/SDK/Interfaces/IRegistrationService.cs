using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Registration;

public interface IRegistrationService
{
    /// <summary>The kinds of registration number a company may give besides its VAT number.</summary>
    Task<List<RegistrationNumberTypeDto>> GetRegistrationNumberTypesAsync();
    /// <summary>Whether an organisation with this VAT country and number is already registered.</summary>
    Task<bool> CheckIfVatExistsAsync(int vatCountryId, string vatNumber);
    /// <summary>Registers a company with its administrator; success is false when it could not be registered.</summary>
    Task<OrganizationCreationResponseDto> RegisterOrganizationAsync(OrganizationRegistrationDto registration);
    /// <summary>The organisations registered under this VAT country and number.</summary>
    Task<List<OrganizationDto>> GetOrganizationsByVatAsync(int vatCountryId, string vatNumber);
    /// <summary>Registers a user of an organisation, pending until its administrator activates it; null when it could not be registered.</summary>
    Task<MiniViewUserDto?> RegisterUserAsync(MiniViewUserDto user);
    /// <summary>Whether the company invited with the reference code has registered with it.</summary>
    Task<bool> IsInvitationRegisteredAsync(string referenceCode);
    /// <summary>Registers the invited company with its administrator; success is false when it could not be registered.</summary>
    Task<OrganizationCreationResponseDto> RegisterInvitedOrganizationAsync(string referenceCode, OrganizationRegistrationDto registration);
}
