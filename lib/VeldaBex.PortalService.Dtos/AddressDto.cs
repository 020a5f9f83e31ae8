namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Postal address with two phone numbers, used by organisations, users and invitation admins. Every
/// field starts as an empty string.
/// </summary>
public class AddressDto
{
    public string Street { get; set; } = string.Empty;
    public string City { get; set; } = string.Empty;
    public string PostalCode { get; set; } = string.Empty;
    public string Phone1 { get; set; } = string.Empty;
    public string Phone2 { get; set; } = string.Empty;
}
