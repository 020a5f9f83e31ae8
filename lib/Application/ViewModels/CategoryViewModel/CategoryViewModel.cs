namespace Application.ViewModels.CategoryViewModel;

/// <summary>A CPV category as a node of the category tree.</summary>
public class CategoryViewModel
{
    public string Code { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    /// <summary>The CpvCategoryGroupDto.Id the node is filed under.</summary>
    public string GroupId { get; set; } = string.Empty;
    public bool Checked { get; set; }
    public bool IsExpanded { get; set; }
    public List<CategoryViewModel> Children { get; set; } = new();
    public CategoryViewModel? Parent { get; set; }

    /// <summary>True when some but not all of the node's descendants are checked.</summary>
    public bool HasPartialChildSelection()
    {
        var descendants = Descendants().ToList();
        var checkedCount = descendants.Count(d => d.Checked);
        return checkedCount > 0 && checkedCount < descendants.Count;
    }

    private IEnumerable<CategoryViewModel> Descendants() => Children.SelectMany(c => c.Descendants().Prepend(c));
}
