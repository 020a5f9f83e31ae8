/*
 * Renders a two-pane page for maintaining supplier categories: a table of categories on the left
 * and, on the right, an editor for the selected category's title, help notes and per-language
 * translations, with add, remove and save buttons. OnInitializedAsync builds a view model, reads
 * the category and language lists from it, selects the first category and applies the language
 * kept in local storage, then clears the loading flag so BuildRenderTree swaps the spinner for the
 * grid. The _selectedRow field is the shared state: row clicks, add and remove replace it, the
 * editors write straight into its localization objects, and Save hands it to the view model.
 * Localizations are matched on the first two letters of the current UI culture name.
 */
using Application.Interfaces.Helpers;
using Application.Services.Common;
using Application.ViewModels.SupplierCategoriesPageViewModel;
using VeldaBex.Portal.Components.PopUp;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using MudBlazor;
using SDK.Interfaces.Category;
using SDK.Interfaces.Language;
using SDK.Interfaces.User;
using VeldaBex.PortalService.Dtos;
using System.Globalization;
using System.Text.Json;
using VeldaBex.Portal.Shared;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.LoadingSpinner;
using VeldaBex.Portal.Components.SupplierCategory;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using System.Linq;
using System.Collections.Generic;

namespace VeldaBex.Portal.Pages
{
    /// <summary>
    /// The page is built directly with RenderTreeBuilder calls instead of Razor markup, needs an
    /// authenticated user and renders inside MainLayout.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/supplierCategories")]
    [Authorize]

    public class SupplierCaterories : ComponentBase
    {
        /// <summary>
        /// ApiOptions, the categories service and Configuration are used only to construct the view
        /// model in OnInitializedAsync.
        /// </summary>
        [Inject] private ApiOptions ApiOptions { get; set; }
        [Inject] private ISupplierCategoriesService SupplierCategoriesService { get; set; }
        [Inject] private ILocalStorageService LocalStorageService { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        [Inject] private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Starts as a blank DTO so the detail pane has an object to bind to before loading, and
        /// keeps it when no categories exist. The code calls Add on the
        /// CustomersCategoryLocalizations of freshly created DTOs, so it relies on that list being
        /// present on a new DTO.
        /// </summary>
        private CustomersCategoryDto _selectedRow = new CustomersCategoryDto();

        //fields for save dialog
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private IUserService UserService { get; set; }
        [Inject] private ILanguageService LanguageService { get; set; }
        /// <summary>
        /// True until OnInitializedAsync finishes; while it is true, BuildRenderTree emits only the
        /// spinner, so nothing reads the view model before it is created.
        /// </summary>
        private bool loading = true;
        private string _tableHeight = "calc(100vh - 290px)";
        /// <summary>
        /// Reference to the title text field, captured in BuildCategoryDetails and used by
        /// AddCategory to move focus to a new category's title.
        /// </summary>
        private MudTextField<string> title;

        private SupplierCategoriesPageViewModel _supplierCategoriesPageViewModel;

        private List<CustomersCategoryDto> _categories = new List<CustomersCategoryDto>();

        private List<LanguageDto> _languages = new List<LanguageDto>();

        public MudForm _form { get; set; }

        private List<CustomersCategoryDto> _selectedCategoryLocalizations = new List<CustomersCategoryDto>();
        /// <summary>
        /// Culture name read from the "lang" key of local storage, for example "el-GR".
        /// </summary>
        private string _selectedlanguage;

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders.
        /// The grid puts the list in 3 of 12 columns and the details in 9 from the sm breakpoint
        /// up, and stacks both at full width on extra-small screens.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (loading)
            {
                builder.OpenComponent<Components.LoadingSpinner.LoadingSpinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudGrid>(1);
            builder.AddAttribute(2, "Spacing", 3);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(4);
                grid.AddAttribute(5, "xs", 12);
                grid.AddAttribute(6, "sm", 3);
                grid.AddAttribute(7, "ChildContent", (RenderFragment)BuildCategoryList);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(8);
                grid.AddAttribute(9, "xs", 12);
                grid.AddAttribute(10, "sm", 9);
                grid.AddAttribute(11, "ChildContent", (RenderFragment)BuildCategoryDetails);
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Picks the localization whose LanguageCode equals the first two letters of the current
        /// culture name, e.g. "de-DE" gives "de", and returns its Description, or null when no
        /// localization for that language exists.
        /// </summary>
        private string GetCurrentDescription(CustomersCategoryDto category)
        {
            return category.CustomersCategoryLocalizations
                .Where(c => c.LanguageCode == localizer.CurrentCulture.Name.ToString().Substring(0, 2))
                .FirstOrDefault()?.Description;
        }

        /// <summary>
        /// Emits two siblings: a paper holding the category table, and a row of Add and Remove
        /// buttons that both act on the current selection.
        /// </summary>
        private void BuildCategoryList(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Class", "pb-4");
            builder.AddAttribute(2, "Elevation", 0);
            builder.AddAttribute(3, "Style", "height:calc(100% - 61px);");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudTable<CustomersCategoryDto>>(0);
                paper.AddAttribute(1, "id", "employeePageTable");
                paper.AddAttribute(2, "Items", _categories);
                paper.AddAttribute(3, "Hover", true);
                paper.AddAttribute(4, "SortLabel", "Sort By");
                paper.AddAttribute(5, "Striped", true);
                paper.AddAttribute(6, "Elevation", 0);
                paper.AddAttribute(7, "FixedHeader", true);
                paper.AddAttribute(8, "Breakpoint", Breakpoint.None);
                // Highlights _selectedRow in the table; RowClicked replaces that field, and the
                // re-render moves the highlight.
                paper.AddAttribute(9, "SelectedItem", _selectedRow);
                paper.AddAttribute(10, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<CustomersCategoryDto>>(this, RowClicked));
                paper.AddAttribute(11, "HeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudTh>(0);
                    header.AddAttribute(1, "ChildContent", (RenderFragment)(th => th.AddContent(0, localizer.Keys["NavMenu:SupplierCategories"])));
                    header.CloseComponent();
                }));
                // Each row shows the description for the current language in one of three ways.
                // The selected row is tinted and shows the description even when it is empty. An
                // unselected row with no description shows the localized empty-category label in
                // red italics. Any other row shows the plain description. Each branch uses its own
                // sequence numbers (0, 3 and 6), so the diff treats a switch between branches as a
                // different cell.
                paper.AddAttribute(12, "RowTemplate", (RenderFragment<CustomersCategoryDto>)(context => row =>
                {
                    string description = GetCurrentDescription(context);
                    // Selection is compared by object identity, so two categories with equal
                    // values are still told apart, and a new blank category is highlighted as soon
                    // as it becomes _selectedRow.
                    if (ReferenceEquals(_selectedRow, context))
                    {
                        row.OpenComponent<MudTd>(0);
                        row.AddAttribute(1, "Style", "background:rgb(from var(--palette-primary-backgroundColor-button) r g b / 20%);color:var(_primaryButtonTextColor)");
                        row.AddAttribute(2, "ChildContent", (RenderFragment)(td => td.AddContent(0, description)));
                        row.CloseComponent();
                    }
                    else if (string.IsNullOrEmpty(description))
                    {
                        row.OpenComponent<MudTd>(3);
                        row.AddAttribute(4, "Style", "font-style:italic; color:red;");
                        row.AddAttribute(5, "ChildContent", (RenderFragment)(td => td.AddContent(0, localizer.Keys["SupplierCategories:EmptyCategory"])));
                        row.CloseComponent();
                    }
                    else
                    {
                        row.OpenComponent<MudTd>(6);
                        row.AddAttribute(7, "ChildContent", (RenderFragment)(td => td.AddContent(0, description)));
                        row.CloseComponent();
                    }
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(0);
                item.AddAttribute(1, "Spacing", 2);
                item.AddAttribute(2, "Style", "margin-top: 25px;");
                item.AddAttribute(3, "Row", true);
                item.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<PrimaryButtonAddNew>(0);
                    // Adds a blank category to the list and selects it.
                    stack.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, () => AddCategory(_selectedRow)));
                    stack.AddAttribute(2, "ButtonText", localizer.Keys["Common:Add"]);
                    stack.CloseComponent();

                    stack.OpenComponent<NewDeleteButton>(3);
                    stack.AddAttribute(4, "ButtonText", localizer.Keys["Common:Remove"]);
                    // Passes the current selection, so RemoveCategory's toDelete and _selectedRow
                    // are the same object.
                    stack.AddAttribute(5, "OnClick", EventCallback.Factory.Create(this, () => RemoveCategory(_selectedRow)));
                    stack.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the editor for _selectedRow: a form with title and help notes for the current
        /// language, an expansion panel with one tab for each other language, and a Save button.
        /// Rendering also has a side effect: localizations missing for the current language or for
        /// an opened tab are created and added to the category.
        /// </summary>
        private void BuildCategoryDetails(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudPaper>(0);
                stack.AddAttribute(1, "Class", "pa-4");
                stack.AddAttribute(2, "Elevation", 0);
                stack.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudForm>(0);
                    paper.AddAttribute(1, "ChildContent", (RenderFragment)(form =>
                    {
                        form.OpenComponent<MudGrid>(0);
                        form.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
                        {
                            // The title and help notes bind to the localization for the current
                            // language. If the selected category has none, one is built by the
                            // view model and added to CustomersCategoryLocalizations, as the
                            // translation tabs do.
                            CustomersCategoryLocalizationDto selectedCategoryLocalization = _selectedRow.CustomersCategoryLocalizations
                                .Find(c => c.LanguageCode == localizer.CurrentCulture.Name.ToString().Substring(0, 2));
                            // The localization is added only on the first render that misses it;
                            // later renders find it with Find, so it is not added twice.
                            if (selectedCategoryLocalization == null)
                            {
                                selectedCategoryLocalization = _supplierCategoriesPageViewModel.FillNewSupplierCategoryLocalizationDto(localizer.CurrentCulture.Name.Substring(0, 2));
                                _selectedRow.CustomersCategoryLocalizations.Add(selectedCategoryLocalization);
                            }

                            grid.OpenComponent<MudItem>(0);
                            grid.AddAttribute(1, "xs", 12);
                            grid.AddAttribute(2, "sm", 12);
                            grid.AddAttribute(3, "Class", "mt-6");
                            grid.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
                            {
                                item.OpenElement(0, "div");
                                item.AddAttribute(1, "class", "allLabels");
                                item.AddContent(2, localizer.Keys["SupplierCategories:Title"]);
                                item.CloseElement();

                                item.OpenComponent<MudTextField<string>>(3);
                                item.AddAttribute(4, "Immediate", true);
                                // The Value/ValueChanged pair writes each keystroke (Immediate)
                                // straight into the localization object. Edits live only in memory
                                // until Save sends the category to the view model.
                                item.AddAttribute(5, "Value", selectedCategoryLocalization.Description);
                                item.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectedCategoryLocalization.Description = value));
                                // Because this field sits at the same place in the tree for every
                                // selection, the captured instance stays valid when the selection
                                // changes, which AddCategory relies on.
                                item.AddComponentReferenceCapture(7, value => title = (MudTextField<string>)value);
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();

                            grid.OpenComponent<MudItem>(5);
                            grid.AddAttribute(6, "xs", 12);
                            grid.AddAttribute(7, "sm", 12);
                            grid.AddAttribute(8, "Class", "mt-6");
                            grid.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                            {
                                item.OpenElement(0, "div");
                                item.AddAttribute(1, "class", "allLabels");
                                item.AddContent(2, localizer.Keys["SupplierCategories:HelpNotes"]);
                                item.CloseElement();

                                item.OpenComponent<MudTextField<string>>(3);
                                item.AddAttribute(4, "Lines", 4);
                                item.AddAttribute(5, "Immediate", true);
                                item.AddAttribute(6, "Value", selectedCategoryLocalization.HelpNotes);
                                item.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectedCategoryLocalization.HelpNotes = value));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    // Stores the MudForm instance in _form each time the form is rendered.
                    paper.AddComponentReferenceCapture(2, value => _form = (MudForm)value);
                    paper.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudPaper>(4);
                stack.AddAttribute(5, "Class", "pa-4");
                stack.AddAttribute(6, "Elevation", 0);
                stack.AddAttribute(7, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudExpansionPanels>(0);
                    paper.AddAttribute(1, "Outlined", true);
                    paper.AddAttribute(2, "Elevation", 0);
                    paper.AddAttribute(3, "ChildContent", (RenderFragment)(panels =>
                    {
                        panels.OpenComponent<MudExpansionPanel>(0);
                        panels.AddAttribute(1, "Class", "expanpanelCss");
                        panels.AddAttribute(2, "HideIcon", false);
                        panels.AddAttribute(3, "Text", localizer.Keys["SupplierCategories:Translations"]);
                        panels.AddAttribute(4, "ChildContent", (RenderFragment)(panel =>
                        {
                            panel.OpenComponent<MudTabs>(0);
                            // Keeps the content of hidden tabs rendered, so a translation
                            // component is not rebuilt when the user switches tabs.
                            panel.AddAttribute(1, "KeepPanelsAlive", true);
                            panel.AddAttribute(2, "Elevation", 0);
                            panel.AddAttribute(3, "ApplyEffectsToContainer", true);
                            panel.AddAttribute(4, "ChildContent", (RenderFragment)(tabs =>
                            {
                                // The current language is skipped because the form above already
                                // edits it. Each other language from the view model gets one tab.
                                // The foreach variable is fresh on each pass, so each tab's lambda
                                // sees its own language.
                                foreach (LanguageDto language in _languages)
                                {
                                    if (localizer.CurrentCulture.Name.Substring(0, 2) == language.Code)
                                        continue;

                                    tabs.OpenComponent<MudTabPanel>(0);
                                    tabs.AddAttribute(1, "Text", GetLanguageText(language.Code));
                                    tabs.AddAttribute(2, "ChildContent", (RenderFragment)(tab =>
                                    {
                                        // Finds or creates this language's localization in the
                                        // same way as the title section, so an empty entry for the
                                        // language is added to the category when the tab content
                                        // renders.
                                        CustomersCategoryLocalizationDto translation = _selectedRow.CustomersCategoryLocalizations
                                            .Where(c => c.LanguageCode == language.Code)
                                            .FirstOrDefault();
                                        if (translation == null)
                                        {
                                            translation = _supplierCategoriesPageViewModel.FillNewSupplierCategoryLocalizationDto(language.Code);
                                            _selectedRow.CustomersCategoryLocalizations.Add(translation);
                                        }
                                        tab.OpenComponent<SupplierCategoriesLocalizationComponent>(0);
                                        tab.AddAttribute(1, "SelectedTranslatedCategoryLocalization", translation);
                                        tab.CloseComponent();
                                    }));
                                    tabs.CloseComponent();
                                }
                            }));
                            panel.CloseComponent();
                        }));
                        panels.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudItem>(8);
                stack.AddAttribute(9, "Style", "text-align: right;");
                stack.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<PrimaryButtonSave>(0);
                    // Saves whatever category is selected, whether it is new or already stored.
                    item.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, () => Save(_selectedRow)));
                    item.AddAttribute(2, "ButtonText", localizer.Keys["Common:Save"]);
                    item.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The order of steps matters. The localizer is bound to this component first. The view
        /// model must finish InitializeModel before its lists are read. The first category, if
        /// there is one, becomes the selection; otherwise the blank DTO stays.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            _supplierCategoriesPageViewModel = new SupplierCategoriesPageViewModel(Configuration, SupplierCategoriesService, ApiOptions);
            await _supplierCategoriesPageViewModel.InitializeModel();
            _categories = _supplierCategoriesPageViewModel.SupplierCategoryDtoList;
            _languages = _supplierCategoriesPageViewModel.LanguageDtoList;
            if (_categories.Any())
                _selectedRow = _categories.First();

            // The stored language is applied only when one exists. When it is missing or empty,
            // "en-US" is written for later loads, but SetLanguage is not called, so the localizer
            // keeps its current culture for this render.
            _selectedlanguage = await LocalStorageService.GetItemAsync("lang");

            if (_selectedlanguage == null || string.IsNullOrEmpty(_selectedlanguage))
            {
                await LocalStorageService.SetItemAsync("lang", "en-US");
            }
            else
            {
                // CultureInfo.GetCultureInfo throws CultureNotFoundException if the stored name is
                // not a known culture.
                localizer.SetLanguage(CultureInfo.GetCultureInfo(_selectedlanguage));
            }
            loading = false;

            StateHasChanged();
        }

        /// <summary>
        /// Only the selection changes. Unsaved edits made to the previously selected row stay in
        /// that object in memory and are not discarded.
        /// </summary>
        private async Task RowClicked(TableRowClickEventArgs<CustomersCategoryDto> args)
        {
            _selectedRow = args.Item;
            StateHasChanged();
        }
        /// <summary>
        /// The new category starts with a single active localization for the current language's
        /// two-letter code and no CustomerCategoryCode, so Save later treats it as an addition.
        /// Once appended, it is selected. Focus is requested without awaiting it. The title field
        /// already exists from earlier renders, so the reference is set.
        /// </summary>
        private async Task AddCategory(CustomersCategoryDto toAdd)
        {
            CustomersCategoryDto newCategory = new CustomersCategoryDto();
            newCategory.CustomersCategoryLocalizations.Add(new CustomersCategoryLocalizationDto() { LanguageCode = localizer.CurrentCulture.Name.ToString().Substring(0, 2), IsActive = true });
            _categories.Add(newCategory);
            _selectedRow = _categories.LastOrDefault();
            StateHasChanged();
            _ = title.FocusAsync();
        }

        //delete
        private async Task RemoveCategory(CustomersCategoryDto toDelete)
        {
            if (_selectedRow is not null)
            {
                if (toDelete?.CustomerCategoryCode != null && toDelete.CustomerCategoryCode != Guid.Empty)
                {
                    var parameters = new DialogParameters();
                    parameters.Add("ContentText", localizer.Keys["SupplierCategories:DeleteWarningMessage"]);

                    var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall };
                    // Awaiting Result waits until the dialog closes; Canceled is true when the
                    // user dismisses it instead of confirming.
                    var dialog = await DialogService.Show<DeletePopUpComponentVer2>(localizer.Keys["SupplierCategories:DeleteWarningTitle"], parameters, options).Result;
                    if (!dialog.Canceled)
                    {
                        if (await _supplierCategoriesPageViewModel.DeleteCategory(toDelete.CustomerCategoryCode.ToString()))
                        {
                            _categories.Remove(_selectedRow);
                        }
                        // After a confirmed delete the first remaining category is selected. If
                        // the list is now empty, a blank category is.
                        if (_categories.Any()) {
                            _selectedRow = _categories.First();
                        }
                        else
                        {
                            _selectedRow = new CustomersCategoryDto();
                        }
                    }
                }
                else
                {
                    // Unsaved category: removing it locally is enough, and the selection falls
                    // back to the first entry or to a blank DTO.
                    _categories.Remove(_selectedRow);
                    _selectedRow = _categories.Any() ? _categories.First() : new CustomersCategoryDto();
                }
                StateHasChanged();
            }
        }

        /// <summary>
        /// A missing or empty code routes the category to AddCategory, which receives the full
        /// culture name (e.g. "en-US") rather than the two-letter code used elsewhere. A category
        /// with a code goes to UpdateCategory. Either way the DTO carries every localization in its
        /// list, including blank ones the detail pane created while rendering.
        /// </summary>
        private async Task Save(CustomersCategoryDto toEdit)
        {
            if (toEdit?.CustomerCategoryCode == null || toEdit.CustomerCategoryCode == Guid.Empty)
            {
                await _supplierCategoriesPageViewModel.AddCategory(toEdit, localizer.CurrentCulture.Name);
            }
            else
            {
                await _supplierCategoriesPageViewModel.UpdateCategory(toEdit);
            }



            StateHasChanged();
        }

        /// <summary>
        /// Caption for a translation tab. Any code not listed is shown as it is, e.g. "fr" stays
        /// "fr".
        /// </summary>
        private string GetLanguageText(string languageCode)
        {
            switch (languageCode)
            {
                case "el":
                    return "Ελληνικά";
                case "en":
                    return "English";
                case "ro":
                    return "Română";
                case "it":
                    return "Italiano";
                case "bg":
                    return "български";
                case "de":
                    return "Deutsch";
                default:
                    return languageCode;
            }
        }
    }
}
