// Stand-in for the portal's own back-end server (which cannot be had): the customer's scoring and
// supplier categories, the groups the CPV divisions are filed under, and the organisations kept for
// the CPV tree page.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    /// <summary>The language every category must have a title in (the portal's ApiOptions.FallBackLang).</summary>
    public const string FallBackLanguage = "en";

    public List<CpvCategoryGroup> CpvCategoryGroups { get; } = new();
    /// <summary>Organisations outside the buyer's and suppliers' lists, kept for the CPV tree page (organisation 68).</summary>
    public List<Organization> CpvOrganizations { get; } = new();

    private void LoadCategories(Seed seed)
    {
        CpvCategoryGroups.AddRange(seed.CpvCategoryGroups);
        foreach (var item in seed.CpvOrganizations)
        {
            item.Organization.CreatedAt = DateTime.UtcNow.AddDays(-item.Organization.DaysAgo);
            CpvOrganizations.Add(item.Organization);
            OrganizationCpvs.AddRange(item.CpvCodes.Select(code => new OrganizationCpv(item.Organization.Id, code)));
        }
    }
}

public partial class Seed
{
    public List<CpvCategoryGroup> CpvCategoryGroups { get; set; } = new();
    /// <summary>Organisations with their CPV codes, for the CPV tree page (organisation 68).</summary>
    public List<CpvOrganization> CpvOrganizations { get; set; } = new();
}

/// <summary>A group of CPV divisions, e.g. supplies or services.</summary>
public class CpvCategoryGroup
{
    public string Id { get; set; }
    public string Description { get; set; }
    /// <summary>The first two digits of the divisions filed under it.</summary>
    public List<string> Divisions { get; set; } = new();
}

public class CpvOrganization
{
    public Organization Organization { get; set; }
    public List<string> CpvCodes { get; set; } = new();
}
