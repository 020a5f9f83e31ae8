/*
 * Lets the user browse CPV categories in two steps. First comes a grid of cards, one per category
 * group with its count; then comes a tree of only the chosen group's nodes. Clicking a card
 * filters treeNodes down to that group into _selectedTreeNode, which switches the render to a back
 * button plus a Tree bound to that subset and to SelectedValues. Going back clears the subset and
 * shows the grid again. Which view is drawn depends only on whether _selectedTreeNode is null.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.CategoryViewModel;
using Application.ViewModels.RegistrationViewModel;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Cpv;

public class CpvFirstComponent : ComponentBase
{
    [Inject] private ILanguageContainerService localizer { get; set; }
    [Parameter] public List<CpvCategoryGroupDto> AllCpvCategories { get; set; } = new List<CpvCategoryGroupDto>();
    [Parameter] public RegistrationViewModel RegistrationViewModel { get; set; }
    [Parameter] public Dictionary<string, int> CountsPerCategoryGroup { get; set; } = new Dictionary<string, int>();
    [Parameter] public HashSet<CategoryViewModel> treeNodes { get; set; }
    [Parameter] public HashSet<CategoryViewModel> SelectedValues { get; set; }
    [Parameter] public HashSet<CategoryViewModel> ListOfCheckedCpvCategoriesToShow { get; set; }
    
    /// <summary>
    /// Null while the group grid is shown; holds the nodes of one group while that group's tree is
    /// shown.
    /// </summary>
    private HashSet<CategoryViewModel> _selectedTreeNode { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "mudPaperIndex pt-10 pl-10 pr-10");
        builder.AddComponentParameter(2, "Style", "text-align: left;");
        builder.AddComponentParameter(3, "Elevation", 0);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
        {
            if (_selectedTreeNode != null)
            {
                paper.OpenComponent<Buttons.NormalButton>(5);
                paper.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, OnBack));
                paper.AddComponentParameter(7, "ButtonText", localizer.Keys["Common:BackArrow"]);
                paper.CloseComponent();

                paper.OpenComponent<TreeView.Tree>(8);
                paper.AddComponentParameter(9, "RegistrationViewModel", RegistrationViewModel);
                paper.AddComponentParameter(10, "SelectedValues", SelectedValues);
                paper.AddComponentParameter(11, "treeNodes", _selectedTreeNode);
                paper.CloseComponent();
                // Returning here skips the grid, so the grid and the tree are never rendered
                // together.
                return;
            }

            paper.OpenComponent<MudGrid>(12);
            paper.AddComponentParameter(13, "Spacing", 3);
            paper.AddAttribute(14, "ChildContent", (RenderFragment)(grid =>
            {
                foreach (var item in AllCpvCategories)
                {
                    grid.OpenComponent<MudItem>(15);
                    grid.AddComponentParameter(16, "Style", "cursor:pointer;");
                    // Since C# 5 the foreach variable is fresh on each iteration, so each card's
                    // lambda captures its own group and a click opens that card's group.
                    grid.AddComponentParameter(17, "onclick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => Onclick(item)));
                    grid.AddComponentParameter(18, "xs", 12);
                    grid.AddComponentParameter(19, "sm", 3);
                    grid.AddAttribute(20, "ChildContent", (RenderFragment)(gridItem =>
                    {
                        gridItem.OpenComponent<Card.Card>(21);
                        gridItem.AddComponentParameter(22, "ContentText", item.Description);
                        // A group with no entry in CountsPerCategoryGroup shows 0, the default for
                        // int.
                        gridItem.AddComponentParameter(23, "Count", CountsPerCategoryGroup.GetValueOrDefault(item.Id));
                        gridItem.CloseComponent();
                    }));
                    grid.CloseComponent();
                }
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        localizer.InitLocalizedComponent(this);
        base.OnInitialized();
    }

    private async Task Onclick(CpvCategoryGroupDto selectedItem)
    {
        // For example, if treeNodes holds nodes of groups "A" and "B" and the "A" card is clicked,
        // only the nodes whose GroupId equals "A" are kept, and the tree receives just those.
        _selectedTreeNode = treeNodes.Where(n => n.GroupId == selectedItem.Id).ToHashSet();
        // A separate set is built so that changes the tree makes to the selection do not alter
        // `_selectedTreeNode`. It holds only the nodes the tree shows as selected (checked or partly
        // checked), since MudBlazor 7 ticks every value in it. This local value is replaced if the
        // parent re-renders and passes `SelectedValues` again.
        SelectedValues = new HashSet<CategoryViewModel>(_selectedTreeNode.Where(n => n.Checked || n.HasPartialChildSelection()));

        StateHasChanged();
    }

    private async Task OnBack()
    {
        // Clearing the subset brings back the grid. SelectedValues keeps the set built for the
        // last opened group until the next Onclick or until the parent passes the parameter again.
        _selectedTreeNode = null;
        StateHasChanged();
    }
}
