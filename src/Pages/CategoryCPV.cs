/*
 * Loads the CPV category tree of the signed-in user's organization and works out which nodes are
 * checked, both overall and per category group. OnInitializedAsync fetches all groups and the
 * organization's categories and maps them to CategoryViewModel nodes. It then walks each group's
 * top-level nodes, and checkifCategoryIsChecked recurses into their children, setting Parent links
 * and collecting checked nodes. Both methods share the count field, which is reset for each group
 * and stored under that group's Id.
 */
using Application;
using Application.ViewModels.CategoryViewModel;
using AutoMapper;
using Blazored.SessionStorage;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.Cpv;
using VeldaBex.Portal.Components.LoadingSpinner;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SDK.Clients.Organization;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;
using System.Data;

namespace VeldaBex.Portal.Pages
{
    [Route("/categorycpv")]
    [Authorize]
    public partial class CategoryCPV : ComponentBase
    {
        [Inject]
        private IMapper Mapper { get; set; }
        [Inject]
        private ISettingsService SettingsService { get; set; }
        [Inject]
        private IOrganizationService OrganizationService { get; set; }
        [Inject]
        private IUserService UserService { get; set; }
        private List<CategoryViewModel> treeNodes { get; set; }
        private HashSet<CategoryViewModel> SelectedValues { get; set; }
        private bool loading = true;
        /// <summary>
        /// Overwritten with the current user's OrganizationId before it is used.
        /// </summary>
        private int companyId = 68;

        private HashSet<CategoryViewModel> ListOfCheckedCpvCategoriesToShow { get; set; } = new HashSet<CategoryViewModel>();
        public List<CpvCategoryGroupDto> AllCpvCategories { get; set; } = new List<CpvCategoryGroupDto>();

        /// <summary>
        /// Maps each group Id to its number of checked nodes. Add throws if two groups share an Id.
        /// </summary>
        private Dictionary<string, int> CountsPerCategoryGroup = new Dictionary<string, int>();
        protected override async Task OnInitializedAsync()
        {
            AllCpvCategories = await SettingsService.GetAllCpvGategoriesGroupsAsync();
            // The tree is the signed-in user's organization's.
            companyId = (await UserService.GetCurrentUserAsync()).OrganizationId;
            var companyCpvs = await OrganizationService.GetCpvCategoriesAsync(companyId);
            treeNodes =  Mapper.Map<List<CategoryViewModel>>(companyCpvs);

            foreach (var item in AllCpvCategories)
            {
                count = 0;
                // Top-level nodes belong to a group by GroupId. Children are walked for every
                // top-level node, whether or not it is checked.
                foreach(var trnode in treeNodes.Where(n => n.GroupId == item.Id).ToHashSet())
                {
                    if (trnode.Checked)
                    {
                        ListOfCheckedCpvCategoriesToShow.Add(trnode);
                        count++;
                    }
                    checkifCategoryIsChecked(trnode);

                }
                // Example: a group with one checked top-level node that has two checked children
                // records 3.
                CountsPerCategoryGroup.Add(item.Id, count);


            }

           loading = false;
            StateHasChanged();   
           
        }

        /// <summary>
        /// Running tally shared with the recursion, reset for each group.
        /// </summary>
        int count;

        private void checkifCategoryIsChecked(CategoryViewModel categoryTree)
        {
            foreach (var treeViewItem in  categoryTree.Children)
            {
                treeViewItem.Parent = categoryTree;
                // Parent is set on every direct child, but recursion continues only under checked
                // children. Descendants of an unchecked child are therefore neither counted nor
                // given a Parent.
                if (treeViewItem.Checked)
                {
                    ListOfCheckedCpvCategoriesToShow.Add(treeViewItem);
                    count++;
                    checkifCategoryIsChecked(treeViewItem);
                }
               
            }
        }

       
    }
}
