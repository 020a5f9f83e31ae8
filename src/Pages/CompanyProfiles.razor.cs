/*
 * A Blazor page lists company profiles and edits the selected one: its text in the current
 * language, its translations into the other languages, and its linked questionnaires. The page
 * builds its markup by hand with RenderTreeBuilder. OnInitializedAsync creates a view model from
 * the injected services, copies its profile and language lists into the page, and picks a starting
 * row, after which loading is cleared and the grid appears. The table's row click and the Add,
 * Remove and Save buttons route through the view model, so _selectedRow and the view model's
 * selected profile must stay in step. The form fields write straight into the localization objects
 * of _selectedRow, and Save sends the view model's selected profile.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Interfaces.Helpers;
using Application.Services.Common;
using Application.ViewModels.CompanyProfilesViewModel;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Category;
using SDK.Interfaces.Questionnaire;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SDK.Interfaces.User;
using SDK.Interfaces.Language;

namespace VeldaBex.Portal.Pages
{
    /// <summary>
    /// Only authenticated users can reach the page at /companyprofiles, and it is rendered inside
    /// MainLayout.
    /// </summary>
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/companyprofiles")]
    public class CompanyProfiles : ComponentBase
    {
        #region Properties

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private ApiOptions ApiOptions { get; set; }

        [Inject]
        private IQuestionnairesService QuestionnairesService { get; set; }

        [Inject]
        private ICompanyProfilesService CompanyProfilesService { get; set; }

        [Inject]
        private ISupplierCategoriesService SupplierCategoriesService { get; set; }

        [Inject]
        private ILocalStorageService LocalStorageService { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private IUserService UserService { get; set; }
        [Inject]
        private ILanguageService LanguageService { get; set; }


        #endregion

        #region Local Properties

        /// <summary>
        /// Starts as an empty profile, so the edit form and translation tabs have an object to read
        /// when the loaded list is empty and no row is ever selected.
        /// </summary>
        private CompanyProfileDto _selectedRow = new();
        /// <summary>
        /// While true, BuildRenderTree shows only the loading spinner, which keeps the render code
        /// from touching the view model before OnInitializedAsync has created it.
        /// </summary>
        private bool loading = true;
        private string _tableHeight = "calc(100vh - 290px)";
        private List<CompanyProfileDto> _categories = new();
        private List<LanguageDto> _languages = new();
        private List<CompanyProfileDto> _selectedCategoryLocalizations = new();
        /// <summary>
        /// Filled by the reference capture in BuildEditForm on each render of the form.
        /// </summary>
        public MudForm _form { get; set; }
        /// <summary>
        /// Captured from the title text field in BuildEditForm, so AddCategory can move focus to
        /// it. It stays null until the form has rendered once.
        /// </summary>
        private MudTextField<string> title;

        #endregion
        #region Setup


        /// <summary>
        /// Created once in OnInitializedAsync. It owns the loaded lists, the selected profile, the
        /// questionnaire choices and the save and delete calls.
        /// </summary>
        private CompanyProfilesViewModel _companyProfilesViewModel;
        /// <summary>
        /// Holds the culture name read from local storage under the key "lang", or null or empty
        /// when nothing was stored.
        /// </summary>
        private string _selectedlanguage;

        /// <summary>
        /// The order of steps matters here. The view model is built with the culture that is active
        /// when the page starts, and only afterwards is any stored language applied to the
        /// localizer.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);

            // Keeps the part of the culture name before the first dash. For example, "en-US" gives
            // "en", and a neutral name such as "en" stays "en".
            var selectedlanguage = localizer.CurrentCulture.Name.Split("-")[0];

            _companyProfilesViewModel = new CompanyProfilesViewModel(Configuration, CompanyProfilesService, SupplierCategoriesService, ApiOptions, QuestionnairesService, selectedlanguage);
            await _companyProfilesViewModel.InitializeModel();

            _categories = _companyProfilesViewModel.CompanyProfileDtoList;
            _languages = _companyProfilesViewModel.LanguageDtoList;
            // The view model's SelectCompanyProfile is called with null only when profiles were
            // loaded. Otherwise _selectedRow keeps its blank starting value.
            if (_categories.Any())
            {
                _selectedRow = _companyProfilesViewModel.SelectCompanyProfile(null);
            }

            // When nothing is stored, "en-US" is written for later visits but the localizer is not
            // switched. When a value is stored, it must be a valid culture name, because
            // GetCultureInfo throws for unknown names.
            _selectedlanguage = await LocalStorageService.GetItemAsync("lang");
            if (string.IsNullOrEmpty(_selectedlanguage))
            {
                await LocalStorageService.SetItemAsync("lang", "en-US");
            }
            else
            {
                localizer.SetLanguage(CultureInfo.GetCultureInfo(_selectedlanguage));
            }

            // Clearing the flag lets the next render draw the grid instead of the spinner.
            // StateHasChanged asks for that render.
            loading = false;

            StateHasChanged();
        }

        #endregion

        #region Actions

        /// <summary>
        /// The clicked item goes through the view model, so both the view model's selection and
        /// _selectedRow point at the same profile for the table highlight and the Save button.
        /// </summary>
        private async Task RowClicked(TableRowClickEventArgs<CompanyProfileDto> args)
        {
            _selectedRow = _companyProfilesViewModel.SelectCompanyProfile(args.Item);
            StateHasChanged();
        }

        /// <summary>
        /// Adds an unsaved profile with one localization for the current two-letter culture, for
        /// example "de" from "de-DE". The culture name must have at least two characters, because
        /// Substring(0, 2) throws on anything shorter.
        /// </summary>
        private async Task AddCategory(CompanyProfileDto toAdd)
        {
            var companyProfileDto = new CompanyProfileDto();
            companyProfileDto.CompanyProfileLocalizations.Add(new CompanyProfileLocalizationDto()
            {
                LanguageCode = localizer.CurrentCulture.Name.ToString().Substring(0, 2)
            });

            // The new profile is only added to the local list. Nothing reaches the server until
            // Save is pressed with it selected.
            _categories.Add(companyProfileDto);
            // The new row is selected in the view model and in _selectedRow, which the table
            // highlight and the edit form follow.
            _selectedRow = _companyProfilesViewModel.SelectCompanyProfile(_categories.LastOrDefault());
            StateHasChanged();
            // Moves focus to the title field so the new profile's text can be typed straight away.
            title.FocusAsync();
        }

        /// <summary>
        /// The outcome of the view model's Upsert decides only which message is shown. The local
        /// list and selection are left as they are either way.
        /// </summary>
        private async Task Save(CompanyProfileDto toEdit)
        {
            if (await _companyProfilesViewModel.Upsert(toEdit))
            {
                Snackbar.Add(localizer.Keys["Common:SaveSuccess"], Severity.Success);
            }
            else
            {
                Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
            }
            StateHasChanged();
        }

        /// <summary>
        /// A profile with a ProfileCode needs confirmation and a server delete. A profile without
        /// one is dropped from the local list at once, with no dialog and no server call. When the
        /// dialog is cancelled, the method returns before its final StateHasChanged.
        /// </summary>
        private async Task Delete(CompanyProfileDto toDelete)
        {
            if (_selectedRow != null)
            {
                if (toDelete != null && !string.IsNullOrEmpty(toDelete.ProfileCode))
                {
                    var parameters = new DialogParameters();
                    parameters.Add("ContentText", localizer.Keys["SupplierCategories:DeleteWarningMessage"]);

                    var options = new DialogOptions()
                    {
                        MaxWidth = MaxWidth.ExtraSmall,
                    };

                    // Waits for the confirmation dialog to close. Its title and message come from
                    // the localizer keys.
                    var dialog = await DialogService.Show<DeletePopUpComponentVer2>(localizer.Keys["SupplierCategories:DeleteWarningTitle"], parameters, options).Result;

                    if (dialog.Canceled)
                        return;

                    // When the server delete fails, the row stays in the list and the failure is
                    // shown. After a delete the first remaining profile is selected, or a blank one.
                    if (await _companyProfilesViewModel.Delete(toDelete))
                    {
                        _categories.Remove(toDelete);
                        _selectedRow = _companyProfilesViewModel.SelectCompanyProfile(_categories.Any() ? null : new CompanyProfileDto());
                        Snackbar.Add(localizer.Keys["Common:DeleteSuccess"], Severity.Success);
                    }
                    else
                    {
                        Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
                    }
                }
                else if (toDelete != null && string.IsNullOrEmpty(toDelete.ProfileCode))
                {
                    // This branch covers a row that has no ProfileCode, such as one just added. It
                    // is treated as deleted, with the same selection rule and success message as a
                    // server delete.
                    _categories.Remove(toDelete);
                    _selectedRow = _companyProfilesViewModel.SelectCompanyProfile(_categories.Any() ? null : new CompanyProfileDto());
                    Snackbar.Add(localizer.Keys["Common:DeleteSuccess"], Severity.Success);
                }
            }
            StateHasChanged();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Blazor matches nodes between renders by these sequence numbers, so each call site keeps
        /// its own fixed literal. On small screens and up, the list and details columns take 3 and
        /// 9 of the grid's 12 columns. Below that, each takes the full width of 12.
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
            builder.AddComponentParameter(2, "Spacing", 3);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(4);
                grid.AddComponentParameter(5, "xs", 12);
                grid.AddComponentParameter(6, "sm", 3);
                grid.AddComponentParameter(7, "ChildContent", (RenderFragment)BuildListColumn);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(8);
                grid.AddComponentParameter(9, "xs", 12);
                grid.AddComponentParameter(10, "sm", 9);
                grid.AddComponentParameter(11, "ChildContent", (RenderFragment)BuildDetailsColumn);
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The table is bound to _categories and highlights _selectedRow. The Add and Remove
        /// lambdas read _selectedRow when clicked, not when rendered, so they always act on the row
        /// selected at that moment.
        /// </summary>
        private void BuildListColumn(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "pb-4");
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddComponentParameter(3, "Style", "height:calc(100% - 61px);");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudTable<CompanyProfileDto>>(5);
                paper.AddComponentParameter(6, "id", "employeePageTable");
                paper.AddComponentParameter(7, "Items", _categories);
                paper.AddComponentParameter(8, "Hover", true);
                paper.AddComponentParameter(9, "SortLabel", "Sort By");
                paper.AddComponentParameter(10, "Striped", true);
                paper.AddComponentParameter(11, "Elevation", 0);
                paper.AddComponentParameter(12, "FixedHeader", true);
                paper.AddComponentParameter(13, "Breakpoint", Breakpoint.None);
                paper.AddComponentParameter(14, "SelectedItem", _selectedRow);
                // Row clicks go to RowClicked, which updates both the view model's selection and
                // _selectedRow.
                paper.AddComponentParameter(15, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<CompanyProfileDto>>(this, RowClicked));
                paper.AddComponentParameter(16, "HeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudTh>(17);
                    header.AddComponentParameter(18, "ChildContent", (RenderFragment)(th => th.AddContent(19, localizer.Keys["SupplierCategories:EntityType"])));
                    header.CloseComponent();
                }));
                // For each item, the table calls this template, which returns a fragment that
                // draws the item's cell through BuildRow.
                paper.AddComponentParameter(20, "RowTemplate", (RenderFragment<CompanyProfileDto>)(context => row => BuildRow(row, context)));
                paper.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(21);
            builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(23);
                item.AddComponentParameter(24, "Spacing", 2);
                item.AddComponentParameter(25, "Style", "margin-top: 25px;");
                item.AddComponentParameter(26, "Row", true);
                item.AddComponentParameter(27, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<PrimaryButtonAddNew>(28);
                    stack.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, () => AddCategory(_selectedRow)));
                    stack.AddComponentParameter(30, "ButtonText", localizer.Keys["Common:Add"]);
                    stack.CloseComponent();

                    stack.OpenComponent<NewDeleteButton>(31);
                    stack.AddComponentParameter(32, "ButtonText", localizer.Keys["Common:Remove"]);
                    stack.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, () => Delete(_selectedRow)));
                    stack.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws a single cell in one of three styles. The selected row, matched with ==, is shaded
        /// and shows its text even when that text is empty. Another row with no text in the current
        /// language shows a localized placeholder in red italics. Any other row shows its text
        /// plainly.
        /// </summary>
        private void BuildRow(RenderTreeBuilder builder, CompanyProfileDto context)
        {
            if (_selectedRow == context)
            {
                builder.OpenComponent<MudTd>(0);
                builder.AddComponentParameter(1, "Style", "background:rgb(from var(--palette-primary-backgroundColor-button) r g b / 20%);color:var(_primaryButtonTextColor)");
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(td => td.AddContent(3, GetCurrentLocalizationText(context))));
                builder.CloseComponent();
                return;
            }

            // GetCurrentLocalizationText returns null when no localization matches, so both a
            // missing and an empty text reach this branch.
            if (string.IsNullOrEmpty(GetCurrentLocalizationText(context)))
            {
                builder.OpenComponent<MudTd>(4);
                builder.AddComponentParameter(5, "Style", "font-style:italic; color:red;");
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(td => td.AddContent(7, localizer.Keys["SupplierCategories:EmptyCategory"])));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudTd>(8);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(td => td.AddContent(10, GetCurrentLocalizationText(context))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Stacks the edit form, the collapsible translations panel and a right-aligned Save
        /// button.
        /// </summary>
        private void BuildDetailsColumn(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudPaper>(2);
                stack.AddComponentParameter(3, "Class", "pa-4");
                stack.AddComponentParameter(4, "Elevation", 0);
                stack.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildEditForm);
                stack.CloseComponent();

                stack.OpenComponent<MudPaper>(6);
                stack.AddComponentParameter(7, "Class", "pa-4");
                stack.AddComponentParameter(8, "Elevation", 0);
                stack.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildTranslations);
                stack.CloseComponent();

                stack.OpenComponent<MudItem>(10);
                stack.AddComponentParameter(11, "Style", "width:100%; text-align: right;");
                stack.AddComponentParameter(12, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<PrimaryButtonSave>(13);
                    // Save sends the view model's selected profile, not _selectedRow. RowClicked
                    // and AddCategory keep the two in step.
                    item.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, () => Save(_companyProfilesViewModel.SelectedCompanyProfileDto)));
                    item.AddComponentParameter(15, "ButtonText", localizer.Keys["Common:Save"]);
                    item.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on every render, so the localization lookup inside picks up whichever row is
        /// selected at that moment.
        /// </summary>
        private void BuildEditForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudForm>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<MudGrid>(2);
                form.AddComponentParameter(3, "ChildContent", (RenderFragment)(grid =>
                {
                    // The title field edits the localization whose code matches the current
                    // two-letter culture, for example "en" from "en-US". If the row has none, one
                    // is created and added to the row, as the translation tabs do.
                    var selectedCategoryLocalization = _selectedRow.CompanyProfileLocalizations
                        .FirstOrDefault(c => c.LanguageCode == localizer.CurrentCulture.Name.ToString().Substring(0, 2));
                    if (selectedCategoryLocalization == null)
                    {
                        selectedCategoryLocalization = _companyProfilesViewModel.FillNewCompanyProfileLocalizationDto(localizer.CurrentCulture.Name.Substring(0, 2));
                        _selectedRow.CompanyProfileLocalizations.Add(selectedCategoryLocalization);
                    }

                    grid.OpenComponent<MudItem>(4);
                    grid.AddComponentParameter(5, "xs", 12);
                    grid.AddComponentParameter(6, "sm", 12);
                    grid.AddComponentParameter(7, "Class", "mt-6");
                    grid.AddComponentParameter(8, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenElement(9, "div");
                        item.AddAttribute(10, "class", "allLabels");
                        item.AddContent(11, localizer.Keys["SupplierCategories:Title"]);
                        item.CloseElement();

                        item.OpenComponent<MudTextField<string>>(12);
                        item.AddComponentParameter(13, "Immediate", true);
                        // With Immediate set, ValueChanged fires as the user types. The new value
                        // is written into the localization object inside _selectedRow, so the
                        // row's cell in the table changes before anything is saved.
                        item.AddComponentParameter(14, "Value", selectedCategoryLocalization.CompanyProfileText);
                        item.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { selectedCategoryLocalization.CompanyProfileText = value; }));
                        item.AddComponentReferenceCapture(16, component => title = (MudTextField<string>)component);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                form.CloseComponent();
            }));
            // Stores the rendered MudForm instance in _form once the form has been built.
            builder.AddComponentReferenceCapture(17, component => _form = (MudForm)component);
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(18);
            builder.AddComponentParameter(19, "xs", 12);
            builder.AddComponentParameter(20, "Class", "mt-6");
            builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(22, "div");
                item.AddAttribute(23, "class", "allLabels");
                item.AddContent(24, localizer.Keys["Questionnaires:CompanyProfileQuestionnaireReq"]);
                item.CloseElement();

                // Offers the view model's questionnaires and shows its current choices as
                // selected, labelling each one by QuestionnaireTitle.
                item.OpenComponent<MudSelect<QuestionnaireDto>>(25);
                item.AddComponentParameter(26, "MultiSelection", true);
                item.AddComponentParameter(27, "SelectedValues", _companyProfilesViewModel.SelectedQuestionnaireDtoList);
                item.AddComponentParameter(28, "Style", "padding-top: 10px");
                item.AddComponentParameter(29, "Variant", Variant.Text);
                item.AddComponentParameter(30, "ToStringFunc", new Func<QuestionnaireDto, string>(e => e.QuestionnaireTitle));
                // Each change hands the view model a new list built from the selected values, and
                // the view model records the selection.
                item.AddComponentParameter(31, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<QuestionnaireDto>>(this, values => { _companyProfilesViewModel.SelectQuestionnaire(new List<QuestionnaireDto>(values)); }));
                item.AddComponentParameter(32, "ChildContent", (RenderFragment)(select =>
                {
                    foreach (var questionnaire in _companyProfilesViewModel.QuestionnaireDtoList)
                    {
                        select.OpenComponent<MudSelectItem<QuestionnaireDto>>(33);
                        select.AddComponentParameter(34, "Value", questionnaire);
                        select.AddComponentParameter(35, "ChildContent", (RenderFragment)(option => option.AddContent(36, questionnaire.QuestionnaireTitle)));
                        select.CloseComponent();
                    }
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws one tab for every language except the current two-letter culture, because that
        /// language is edited in the title field. For example, with languages el, en and ro and
        /// culture "en-US", only the Ελληνικά and Română tabs appear.
        /// </summary>
        private void BuildTranslations(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudExpansionPanels>(0);
            builder.AddComponentParameter(1, "Outlined", true);
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(panels =>
            {
                panels.OpenComponent<MudExpansionPanel>(4);
                panels.AddComponentParameter(5, "Class", "expanpanelCss");
                panels.AddComponentParameter(6, "Dense", false);
                panels.AddComponentParameter(7, "HideIcon", false);
                panels.AddComponentParameter(8, "Text", localizer.Keys["SupplierCategories:Translations"]);
                panels.AddComponentParameter(9, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<MudTabs>(10);
                    // KeepPanelsAlive renders every tab's content, not just the open one. Each
                    // tab's lookup therefore runs on render, and any missing localization for the
                    // row is created straight away.
                    panel.AddComponentParameter(11, "KeepPanelsAlive", true);
                    panel.AddComponentParameter(12, "Elevation", 0);
                    panel.AddComponentParameter(13, "ApplyEffectsToContainer", true);
                    panel.AddComponentParameter(14, "ChildContent", (RenderFragment)(tabs =>
                    {
                        foreach (var l in _languages)
                        {
                            if (localizer.CurrentCulture.Name.Substring(0, 2) != l.Code)
                            {
                                tabs.OpenComponent<MudTabPanel>(15);
                                tabs.AddComponentParameter(16, "Text", GetLanguageText(l.Code));
                                tabs.AddComponentParameter(17, "ChildContent", (RenderFragment)(tab =>
                                {
                                    // If the selected row has no localization for this language
                                    // yet, the view model supplies a new one for the code, and it
                                    // is added to the row so the tab's edits are kept on the
                                    // profile.
                                    var localization = _selectedRow.CompanyProfileLocalizations.FirstOrDefault(c => c.LanguageCode == l.Code);
                                    if (localization == null)
                                    {
                                        localization = _companyProfilesViewModel.FillNewCompanyProfileLocalizationDto(l.Code);
                                        _selectedRow.CompanyProfileLocalizations.Add(localization);
                                    }

                                    tab.OpenComponent<Components.CompanyProfiles.CompanyProfilesLocalizationComponent>(18);
                                    // The localization component receives the same object that is
                                    // stored in the row, so its edits go straight into
                                    // _selectedRow.
                                    tab.AddComponentParameter(19, "SelectedTranslatedCompanyProfileLocalizationDto", localization);
                                    tab.CloseComponent();
                                }));
                                tabs.CloseComponent();
                            }
                        }
                    }));
                    panel.CloseComponent();
                }));
                panels.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        /// <summary>
        /// Finds the localization whose code equals the first two characters of the current culture
        /// name and returns its text. It returns null when there is no such localization.
        /// </summary>
        private string GetCurrentLocalizationText(CompanyProfileDto companyProfile)
        {
            return companyProfile.CompanyProfileLocalizations
                .FirstOrDefault(c => c.LanguageCode == localizer.CurrentCulture.Name.ToString().Substring(0, 2))?.CompanyProfileText;
        }

        /// <summary>
        /// Six language codes map to their names written in that language. Any other code is
        /// returned as it is, so "fr" shows as "fr".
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
