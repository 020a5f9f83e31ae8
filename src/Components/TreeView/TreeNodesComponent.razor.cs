/*
 * Exposes a treeNodes list of category view models as its only parameter.
 */
using Application.ViewModels.CategoryViewModel;
using Microsoft.AspNetCore.Components;

namespace VeldaBex.Portal.Components.TreeView;

public class TreeNodesComponent : ComponentBase
{
    [Parameter] public List<CategoryViewModel> treeNodes { get; set; }
}
