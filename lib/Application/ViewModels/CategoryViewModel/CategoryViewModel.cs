namespace Application.ViewModels.CategoryViewModel;

/// <summary>A CPV category as a node of the category tree.</summary>
public class CategoryViewModel
{
    public string Code { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
}
