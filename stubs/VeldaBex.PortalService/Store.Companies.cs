// Stand-in for the portal's own back-end server (which cannot be had): the companies' lookup lists,
// the global company directory, invitations, supplier ratings and e-mail templates.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<VatCountryDto> VatCountries { get; } = new();
    public List<CountryDto> Countries { get; } = new();
    public List<CurrencyDto> Currencies { get; } = new();
    public List<TimezoneDto> Timezones { get; } = new();
    public List<CustomersCategoryDto> SupplierCategories { get; } = new();
    public List<CpvCategory> CpvCategories { get; } = new();
    /// <summary>Companies of the VeldaBex global directory that are not suppliers of this customer.</summary>
    public List<Organization> DirectoryCompanies { get; } = new();
    public List<Invitation> Invitations { get; } = new();
    public List<ScoringCategoryDto> ScoringCategories { get; } = new();
    public List<ScoringEntry> ScoringEntries { get; } = new();
    public List<EmailTemplateDto> EmailTemplates { get; } = new();
    public List<EmailKeyword> EmailKeywords { get; } = new();

    private void LoadCompanies(Seed seed)
    {
        VatCountries.AddRange(seed.VatCountries);
        Countries.AddRange(seed.Countries);
        Currencies.AddRange(seed.Currencies);
        Timezones.AddRange(seed.Timezones);
        SupplierCategories.AddRange(seed.SupplierCategories);
        CpvCategories.AddRange(seed.CpvCategories);
        foreach (var company in seed.DirectoryCompanies)
        {
            company.CreatedAt = DateTime.UtcNow.AddDays(-company.DaysAgo);
            company.IsFromGlobalDirectory = true;
        }
        DirectoryCompanies.AddRange(seed.DirectoryCompanies);
        ScoringCategories.AddRange(seed.ScoringCategories);
        EmailTemplates.AddRange(seed.EmailTemplates);
        EmailKeywords.AddRange(seed.EmailKeywords);
    }

    /// <summary>A registered organisation or a directory company by its identifier.</summary>
    public Organization Company(string identifier)
        => Organizations.Concat(DirectoryCompanies).FirstOrDefault(o => string.Equals(o.Identifier, identifier, StringComparison.OrdinalIgnoreCase));
}

public partial class Seed
{
    public List<VatCountryDto> VatCountries { get; set; } = new();
    public List<CountryDto> Countries { get; set; } = new();
    public List<CurrencyDto> Currencies { get; set; } = new();
    public List<TimezoneDto> Timezones { get; set; } = new();
    public List<CustomersCategoryDto> SupplierCategories { get; set; } = new();
    public List<CpvCategory> CpvCategories { get; set; } = new();
    public List<Organization> DirectoryCompanies { get; set; } = new();
    public List<ScoringCategoryDto> ScoringCategories { get; set; } = new();
    public List<EmailTemplateDto> EmailTemplates { get; set; } = new();
    public List<EmailKeyword> EmailKeywords { get; set; } = new();
}

public partial class Organization
{
    /// <summary>Its CPV codes (8 digits, without the check digit).</summary>
    public List<string> CpvCodes { get; set; } = new();

    /// <summary>The VAT country's code and the VAT number, e.g. "EL094019245"; the id while it has no VAT number.</summary>
    public string Identifier => string.IsNullOrEmpty(RegistrationNumber) ? Id.ToString() : VatCountry?.Code + RegistrationNumber;
}

/// <summary>A CPV category of the customer, with its description per language.</summary>
public class CpvCategory
{
    public string CpvCode { get; set; }
    public string IconUrl { get; set; }
    public Dictionary<string, string> Descriptions { get; set; } = new();
}

/// <summary>An invitation e-mail sent to a company; its link is /invitation/{ReferenceCode}.</summary>
public class Invitation
{
    public Guid ReferenceCode { get; set; }
    public string OrganizationIdentifier { get; set; }
    public string OrganizationName { get; set; }
    public List<string> Emails { get; set; } = new();
    public string LanguageCode { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    public int InvitedByUserId { get; set; }
    public DateTime CreatedAt { get; set; }
}

/// <summary>The rating of a company in a scoring category.</summary>
public class ScoringEntry
{
    public string OrganizationIdentifier { get; set; }
    public Guid ScoringCategoryCode { get; set; }
    public int Rating { get; set; }
}

/// <summary>A keyword a template of the type may contain; the mandatory ones must appear in it.</summary>
public class EmailKeyword
{
    public int TemplateType { get; set; }
    public string KeyWord { get; set; }
    public bool IsMandatory { get; set; }
}
