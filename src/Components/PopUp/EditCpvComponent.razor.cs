namespace VeldaBex.Portal.Components.PopUp
{
    using AKSoftware.Localization.MultiLanguages;
    using AKSoftware.Localization.MultiLanguages.Blazor;

    using Application.ViewModels.CpvNewViewModel;

    using AutoMapper;

    using VeldaBex.PortalService.Dtos;

    using Microsoft.AspNetCore.Components;

    using MudBlazor;

    using SDK.Interfaces.Cpv;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    /// <summary>
    /// Edit cpv component partial class.
    /// </summary>
    public partial class EditCpvComponent
    {
        /// <summary>
        /// The search text used to filter the sub-category grid.
        /// </summary>
        private string? _searchString;

        /// <summary>
        /// The search text used to filter the main categories.
        /// </summary>
        private string? _searchStringMaster;

        /// <summary>
        /// Whether the categories are still being loaded.
        /// </summary>
        private bool _loading = true;

        /// <summary>
        /// Gets or sets the dialog instance.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = default!;

        /// <summary>
        /// Gets or sets the selected cpv categories.
        /// </summary>
        [Parameter]
        public List<CustomerCPVCategoryDto> SelectedCpvCategories { get; set; } = default!;

        /// <summary>
        /// Gets or sets the selected master category.
        /// </summary>
        [Parameter]
        public CustomerCPVCategoryDto? SelectedMasterCategory { get; set; }

        /// <summary>
        /// Gets or sets the selected organization id.
        /// </summary>
        [Parameter]
        public int SelectedOrganizationId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog is opened from the registration.
        /// </summary>
        [Parameter]
        public bool FromRegistration { get; set; }

        /// <summary>
        /// Gets or sets the mapper.
        /// </summary>
        [Inject]
        private IMapper Mapper { get; set; } = default!;

        /// <summary>
        /// Gets or sets the cpv service.
        /// </summary>
        [Inject]
        private ICpvService CpvService { get; set; } = default!;

        /// <summary>
        /// Gets or sets the localizer.
        /// </summary>
        [Inject]
        private ILanguageContainerService localizer { get; set; } = default!;

        /// <summary>
        /// Gets or sets the cpv categories view model.
        /// </summary>
        private CpvCateroriesComponentViewModel _cpvCateroriesComponentViewModel { get; set; } = default!;

        /// <summary>
        /// Gets or sets the values selected in the grid.
        /// </summary>
        private HashSet<CustomerCPVCategoryDto> SelectedValues { get; set; } = new HashSet<CustomerCPVCategoryDto>();

        /// <summary>
        /// Gets the cell style of the description column.
        /// </summary>
        private Func<CustomerCPVCategoryDto, string> _cellStyleFunc => x => "font-weight:bold";

        /// <summary>
        /// Gets the quick filter of the grid.
        /// </summary>
        private Func<CustomerCPVCategoryDto, bool> _quickFilter => x =>
        {
            // An empty or whitespace-only search shows every row.
            if (string.IsNullOrWhiteSpace(_searchString))
            {
                return true;
            }

            // Only the first localization is searched; an item without any localization can still
            // match on its code.
            var localization = x.CpvLocalizations.FirstOrDefault();
            if (localization != null && !string.IsNullOrEmpty(localization.Description) && localization.Description.Contains(_searchString, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (x.CpvCode.Contains(_searchString, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        };

        /// <summary>
        /// Initializes the component.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            _cpvCateroriesComponentViewModel = new CpvCateroriesComponentViewModel(CpvService, Mapper);
            // The culture name is cut to its language part, e.g. "de-AT" becomes "de"; every call
            // to the view model passes the same short form.
            await _cpvCateroriesComponentViewModel.InitializeCpvCategoriesComponent(localizer.CurrentCulture.Name.Split("-")[0], SelectedOrganizationId, SelectedCpvCategories, FromRegistration);
            // Cleared only after loading finishes, so the "no categories found" message is not
            // shown while the list is still empty during loading.
            _loading = false;
            base.OnInitialized();
        }

        /// <summary>
        /// Closes the dialog without saving.
        /// </summary>
        private void Cancel()
        {
            _searchString = string.Empty;
            MudDialog.Cancel();
        }

        /// <summary>
        /// Saves the selection and closes the dialog.
        /// </summary>
        private async Task Save()
        {
            // In the organisation flow the selection is persisted and the dialog returns true;
            // from registration nothing is saved and the selected list itself is returned to the
            // caller.
            if (!FromRegistration)
            {
                await _cpvCateroriesComponentViewModel.SaveCpv(SelectedOrganizationId);
                _searchString = string.Empty;
                MudDialog.Close(true);
            }
            else
            {
                // Taken from the per-category dictionary, so selections confirmed with Continue
                // are included and ones discarded with Cancel are not.
                var allValues = GetAllValues();
                _searchString = string.Empty;
                MudDialog.Close(allValues);
            }
        }

        /// <summary>
        /// Searches the master categories.
        /// </summary>
        private async Task SearchCpv()
        {
            await _cpvCateroriesComponentViewModel.SearchCpv(_searchStringMaster, localizer.CurrentCulture.Name.Split("-")[0]);
            StateHasChanged();
        }

        /// <summary>
        /// Clears the master category search.
        /// </summary>
        private async Task ClearSearch()
        {
            _searchStringMaster = string.Empty;
            await _cpvCateroriesComponentViewModel.SearchCpv(_searchStringMaster, localizer.CurrentCulture.Name.Split("-")[0]);
            StateHasChanged();
        }

        /// <summary>
        /// Opens the sub-categories of the selected master category.
        /// </summary>
        /// <param name="selected">The selected master category.</param>
        private async Task Onclick(CustomerCPVCategoryDto selected)
        {
            SelectedMasterCategory = selected;
            // The master search text is carried over into the grid filter, so the sub-categories
            // open already filtered by what the user searched for.
            _searchString = _searchStringMaster;
            await _cpvCateroriesComponentViewModel.GetCPVCategoriesByCpvCode(selected.CpvCode, localizer.CurrentCulture.Name.Split("-")[0]);
            // A new set is created before marking items; the grid binds to this set, and only
            // instances from the loaded list are added so the grid recognises them as selected.
            SelectedValues = new HashSet<CustomerCPVCategoryDto>();

            foreach (var item in SelectedCpvCategories)
            {
                // Matches by CpvCode rather than by reference, because the loaded sub-categories
                // are different instances from the previously selected ones.
                var found = _cpvCateroriesComponentViewModel.SelectedCpvCodeCustomerCPVCategoryDtoList.Where(c => c.CpvCode == item.CpvCode).FirstOrDefault();
                if (found != null)
                {
                    SelectedValues.Add(found);
                }
            }

            StateHasChanged();
        }

        /// <summary>
        /// Keeps the grid selection and returns to the master categories.
        /// </summary>
        private async Task OnBack()
        {
            // Stores this master category's grid selection under its code, replacing any earlier
            // selection for it, so the per-category lists stay the single source for what is saved
            // or returned.
            _cpvCateroriesComponentViewModel.SelectedMasterCategoriesCpvDictionary[SelectedMasterCategory!.CpvCode] = SelectedValues.ToList();
            // Updates the count shown on the master card; this assumes the opened master category
            // is present in SelectedCpvMasterCategoryList, otherwise the null-forgiving access
            // throws.
            _cpvCateroriesComponentViewModel.SelectedCpvMasterCategoryList.Where(c => c.CpvCode == SelectedMasterCategory.CpvCode).FirstOrDefault()!.Count = SelectedValues.Count();
            // Rebuilds the flat selection from all categories so that reopening any master
            // category in Onclick marks the items chosen here.
            SelectedCpvCategories = _cpvCateroriesComponentViewModel.SelectedMasterCategoriesCpvDictionary.Values.SelectMany(x => x).ToList();
            SelectedMasterCategory = null;
            SelectedValues = new HashSet<CustomerCPVCategoryDto>();
            _searchString = string.Empty;
            await _cpvCateroriesComponentViewModel.GoBack();
            StateHasChanged();
        }

        /// <summary>
        /// Discards the grid selection and returns to the master categories.
        /// </summary>
        private async Task OnBackWithoutSave()
        {
            // Leaves the stored selections and card counts untouched, discarding only the changes
            // made in the grid.
            SelectedMasterCategory = null;
            SelectedValues = new HashSet<CustomerCPVCategoryDto>();
            _searchString = string.Empty;
            await _cpvCateroriesComponentViewModel.GoBack();
            StateHasChanged();
        }

        /// <summary>
        /// Gets all selected values of every master category.
        /// </summary>
        /// <returns>The selected values.</returns>
        private List<CustomerCPVCategoryDto> GetAllValues()
        {
            return _cpvCateroriesComponentViewModel.SelectedMasterCategoriesCpvDictionary.Values.SelectMany(x => x).ToList();
        }
    }
}
