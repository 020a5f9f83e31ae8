/*
 * Plain data holder for one organisation's identity and VAT country; strings and the country
 * default to non-null values, so a card can bind before data arrives.
 */
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.OrganizationViewModel;

/// <summary>An organisation shown in a card.</summary>
public class OrganizationViewModel
{
    public int OrgId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string TradingName { get; set; } = string.Empty;
    public string RegistrationNumber { get; set; } = string.Empty;
    public VatCountryDto VatCountry { get; set; } = new();
}
