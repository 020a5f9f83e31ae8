// Stand-in for the portal's own back-end server (which cannot be had): the customer's supplier
// categories, the global company directory, invitations and supplier ratings.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<CustomersCategoryDto> SupplierCategories { get; } = new();
    /// <summary>Companies of the VeldaBex global directory that are not suppliers of this customer.</summary>
    public List<Organization> DirectoryCompanies { get; } = new();
    public List<Invitation> Invitations { get; } = new();
    public List<ScoringCategoryDto> ScoringCategories { get; } = new();
    public List<ScoringEntry> ScoringEntries { get; } = new();

    private void LoadCompanies(Seed seed)
    {
        SupplierCategories.AddRange(seed.SupplierCategories);
        foreach (var company in seed.DirectoryCompanies)
        {
            company.CreatedAt = DateTime.UtcNow.AddDays(-company.DaysAgo);
            company.IsFromGlobalDirectory = true;
        }
        DirectoryCompanies.AddRange(seed.DirectoryCompanies);
        ScoringCategories.AddRange(seed.ScoringCategories);
    }

    /// <summary>A registered organisation or a directory company by its identifier.</summary>
    public Organization Company(string identifier)
        => Organizations.Concat(DirectoryCompanies).FirstOrDefault(o => string.Equals(o.Identifier, identifier, StringComparison.OrdinalIgnoreCase));
}

public partial class Seed
{
    public List<CustomersCategoryDto> SupplierCategories { get; set; } = new();
    public List<Organization> DirectoryCompanies { get; set; } = new();
    public List<ScoringCategoryDto> ScoringCategories { get; set; } = new();
}

public partial class Organization
{
    /// <summary>How the company pages name it (/company/{Identifier}): its id, as two companies may share a VAT number.</summary>
    public string Identifier => Id.ToString();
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
