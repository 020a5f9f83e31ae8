using Application.ViewModels.CategoryViewModel;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.TreeView;

/// <summary>
/// Multi-select category tree. Toggling an item adds it to
/// RegistrationViewModel.SelectedCpvCategories or removes it, when there is a RegistrationViewModel
/// (CategoryCPV hands none on).
/// </summary>
public class Tree : ComponentBase
{
    [Parameter] public RegistrationViewModel RegistrationViewModel { get; set; }

    [Parameter] public HashSet<CategoryViewModel> treeNodes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h3");
        builder.AddAttribute(1, "class", "mt-3");
        // A null or empty set gives an empty heading. With several nodes, the shown description is
        // whichever one the HashSet enumerates first.
        builder.AddContent(2, treeNodes?.FirstOrDefault()?.Description);
        builder.CloseElement();

        // Without nodes, only the heading is rendered.
        if (treeNodes != null)
        {
            builder.OpenComponent<MudTreeView<CategoryViewModel>>(3);
            builder.AddComponentParameter(4, "SelectionMode", SelectionMode.MultiSelection);
            builder.AddComponentParameter(5, "ServerData", new Func<CategoryViewModel, Task<IReadOnlyCollection<TreeItemData<CategoryViewModel>>>>(async node => Items(await LoadServerData(node))));
            builder.AddComponentParameter(6, "SelectedValues", SelectedValues);
            builder.AddComponentParameter(7, "ItemTemplate", (RenderFragment<TreeItemData<CategoryViewModel>>)(data => item =>
            {
                var context = data.Value;
                item.OpenComponent<MudTreeViewItem<CategoryViewModel>>(8);
                // An item counts as selected when it is checked itself or some of its children
                // are.
                item.AddComponentParameter(9, "Selected", context.Checked || context.HasPartialChildSelection());
                item.AddComponentParameter(11, "Value", context);
                // Children must not be null, because Count() would throw. Items with no children
                // get no expand arrow.
                item.AddComponentParameter(13, "CanExpand", context.Children.Count() > 0);
                item.AddComponentParameter(14, "Text", context.Description);
                // CheckSelected flips Checked itself, so Checked and the selected set change
                // together; MudBlazor 7 also reports the state it already shows, which changes nothing.
                item.AddComponentParameter(15, "SelectedChanged", EventCallback.Factory.Create<bool>(this, (bool selected) => { if (selected != (context.Checked || context.HasPartialChildSelection())) CheckSelected(context); }));
                item.AddComponentParameter(16, "Expanded", context.IsExpanded);
                // Expansion is kept on the view model, so it survives re-renders of the tree.
                item.AddComponentParameter(17, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { context.IsExpanded = value; }));
                item.CloseComponent();
            }));
            // The minus icon shows a partly checked item, the tick a checked one (MudBlazor 7 sets
            // the icons and colour on the tree, not per item).
            builder.AddComponentParameter(18, "IndeterminateIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M17,13H7v-2h10V13z\"/></g></g></g>");
            builder.AddComponentParameter(19, "CheckedIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.11 0 2-.9 2-2V5c0-1.1-.89-2-2-2zm-9 14l-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>");
            builder.AddComponentParameter(20, "Color", Color.Info);
            builder.AddComponentParameter(21, "Items", Items(treeNodes));
            builder.CloseComponent();
        }
    }

    private static IReadOnlyCollection<TreeItemData<CategoryViewModel>> Items(IEnumerable<CategoryViewModel> nodes)
        => nodes.Select(n => new TreeItemData<CategoryViewModel> { Value = n }).ToList();

    /// <summary>
    /// Called when a node expands. Children of a checked parent are marked Checked before they are
    /// returned, but they are not added to SelectedCpvCategories. Each call waits 500 ms.
    /// </summary>
    public async Task<HashSet<CategoryViewModel>> LoadServerData(CategoryViewModel parentNode)
    {
        if (parentNode.Checked)
        {
            foreach (var child in parentNode.Children)
            {
                child.Checked = true;
            }
        }

        await Task.Delay(500);

        return parentNode.Children.ToHashSet();
    }

    private void CheckSelected(CategoryViewModel item)
    {
        item.Checked = !item.Checked;

        if (item.Checked)
        {
            RegistrationViewModel?.SelectedCpvCategories.Add(item);
        }
        else
        {
            RegistrationViewModel?.SelectedCpvCategories.Remove(item);
        }
    }

    /// <summary>
    /// Defaults to an empty set, so the tree never receives null when no caller supplies one.
    /// </summary>
    [Parameter] public HashSet<CategoryViewModel> SelectedValues { get; set; } = new HashSet<CategoryViewModel>();
}
