/*
 * Full organisation record. Every nested lookup starts as an empty object and every list as an
 * empty list, except ProfileLocList.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>An organisation: the buyer itself or a supplier.</summary>
public class OrganizationDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string TradingName { get; set; } = string.Empty;
    /// <summary>VAT number.</summary>
    public string RegistrationNumber { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    /// <summary>
    /// The nested lookups start as new objects with zero ids, so they are never null after
    /// construction.
    /// </summary>
    public VatCountryDto VatCountry { get; set; } = new();
    public CountryDto Country { get; set; } = new();
    public AddressDto Address { get; set; } = new();
    public LanguageDto Language { get; set; } = new();
    public TimezoneDto Timezone { get; set; } = new();
    public CurrencyDto Currency { get; set; } = new();
    /// <summary>Contact / RFx e-mail addresses.</summary>
    public List<string> Rfxs { get; set; } = new();
    /// <summary>CustomersCategoryDto.CustomerCategoryCode of each of its supplier categories.</summary>
    public List<string> CustomerCategoriesPartyCodes { get; set; } = new();
    /// <summary>
    /// Unlike the other lists, this one may be null, so check it before enumerating.
    /// </summary>
    public IEnumerable<CompanyProfileLocalizationDto>? ProfileLocList { get; set; }
    /// <summary>
    /// Status.Id stays 0, which is no Enums.Status member, until the server sets it.
    /// </summary>
    public OrganizationStatusDto Status { get; set; } = new();
    public bool IsFromGlobalDirectory { get; set; }
}
