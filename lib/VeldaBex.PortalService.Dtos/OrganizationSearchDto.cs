namespace VeldaBex.PortalService.Dtos;

/// <summary>The filter of a company search; an empty or null criterion does not filter.</summary>
public class OrganizationSearchDto
{
    public string? Name { get; set; }
    /// <summary>VAT number, or a part of it.</summary>
    public string? Vat { get; set; }
    /// <summary>VatCountryDto ids.</summary>
    public List<int> VatCountryIds { get; set; } = new();
    public List<Guid> CustomerCategoryCodes { get; set; } = new();
    public List<string> CpvCodes { get; set; } = new();
    public List<string> ProfileCodes { get; set; } = new();
    public DateTime? FromDateCreated { get; set; }
    public DateTime? ToDateCreated { get; set; }
    /// <summary>Search the global company directory instead of the customer's registered suppliers.</summary>
    public bool InGlobalDirectory { get; set; }
}
