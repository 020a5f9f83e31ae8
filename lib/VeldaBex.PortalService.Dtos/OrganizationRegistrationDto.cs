using VeldaBex.Common.Utilities.Enums;

namespace VeldaBex.PortalService.Dtos;

/// <summary>A company's self-registration: the new organisation, its administrator and what the organisation carries besides.</summary>
public class OrganizationRegistrationDto
{
    public OrganizationDto Organization { get; set; } = new();
    public MiniViewUserDto Admin { get; set; } = new();
    public string EnglishName { get; set; } = string.Empty;
    public string BusinessEmail { get; set; } = string.Empty;
    public string Website { get; set; } = string.Empty;
    public Enums.PartyType PartyType { get; set; }
    public RegistrationNumberTypeDto? RegistrationNumberType { get; set; }
}
