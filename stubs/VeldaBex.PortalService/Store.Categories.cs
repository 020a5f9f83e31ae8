// Stand-in for the portal's own back-end server (which cannot be had): the customer's scoring and
// supplier categories, and the groups the CPV divisions are filed under.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    /// <summary>The language every category must have a title in (the portal's ApiOptions.FallBackLang).</summary>
    public const string FallBackLanguage = "en";

    public List<CpvCategoryGroup> CpvCategoryGroups { get; } = new();

    private void LoadCategories(Seed seed)
    {
        CpvCategoryGroups.AddRange(seed.CpvCategoryGroups);
    }
}

public partial class Seed
{
    public List<CpvCategoryGroup> CpvCategoryGroups { get; set; } = new();
}

/// <summary>A group of CPV divisions, e.g. supplies or services.</summary>
public class CpvCategoryGroup
{
    public string Id { get; set; }
    public string Description { get; set; }
    /// <summary>The first two digits of the divisions filed under it.</summary>
    public List<string> Divisions { get; set; } = new();
}
