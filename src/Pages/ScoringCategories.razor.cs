using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Interfaces.Helpers;
using Application.Services.Common;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Components.ScoringCategory;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Application.ViewModels.ScoringCategoryPageViewModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using MudBlazor;
using SDK.Interfaces.User;

namespace VeldaBex.Portal.Pages
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/scoringCategories")]
    public partial class ScoringCategories
    {



        [Inject]
        private ApiOptions ApiOptions { get; set; }

        [Inject] private ILocalStorageService LocalStorageService { get; set; }

        [Inject] private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }
        

        [Inject] 
        private SDK.Interfaces.Scoring.IScoringCategoryService ScoringCategoryService { get; set; }

        ScoringCategoryDto _selectedRow = new ScoringCategoryDto();
        
        [Inject] private ILanguageContainerService localizer { get; set; }

        [Inject]
        IDialogService DialogService { get; set; }

        private bool loading = true;

        [Inject] private IUserService UserService { get; set; }

        [Inject] private SDK.Interfaces.Language.ILanguageService LanguageService { get; set; }

        /// <summary>
        /// Table Height
        /// </summary>
        string _tableHeight = "calc(100vh - 290px)";

        /// <summary>
        /// Contains all scoring categories
        /// </summary>
        List<ScoringCategoryDto> _categories = new();

        MudTextField<string> title;

        List<LanguageDto> _languages = new();

        private ScoringCategoryPageViewModel _scoringCategoryPageViewModel;
        
        public MudForm? _form { get; set; }


        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);

            var language = await LocalStorageService.GetItemAsync("lang");

            if (string.IsNullOrEmpty(language))
            {
                // Only the stored value is written here; the localizer keeps its current language
                // until the next load reads "lang".
                await LocalStorageService.SetItemAsync("lang", "en-US");
            }
            else
            {
                // A stored value must be a culture name that CultureInfo.GetCultureInfo accepts;
                // an unknown name throws and the page never leaves the loading state.
                localizer.SetLanguage(System.Globalization.CultureInfo.GetCultureInfo(language));


            }
            _scoringCategoryPageViewModel = new ScoringCategoryPageViewModel(Configuration, ScoringCategoryService, ApiOptions);
            
            await _scoringCategoryPageViewModel.InitializeModel();

            _categories = _scoringCategoryPageViewModel.ScoringCategoryDtoList;
            _languages = _scoringCategoryPageViewModel.LanguageDtoList;

            // With no categories, _selectedRow stays the empty instance created at declaration, so
            // the form and translation tabs still have an object to bind to.
            if (_categories.Any())
            {
                _selectedRow = _categories.First();
            }

            // Clearing the flag before StateHasChanged switches the markup from the spinner to the
            // grid; the _categories and _selectedRow assignments above must come first.
            loading = false;
            StateHasChanged();
        }

        /// <summary>
        /// Method which executes when the user hits the Add button.
        /// 
        /// A new <see cref="ScoringCategoryDto"/> is created and so a translation component, for translating the new entry.
        /// </summary>
        private async Task AddNew()
        {
            // The full culture name is passed here, while the markup compares localization
            // language codes against its first two letters.
            var newCategory = await _scoringCategoryPageViewModel.FillNewCategory(localizer.CurrentCulture.Name);
            await _scoringCategoryPageViewModel.AddNewCategory(newCategory);
            // Selecting the new entry before re-rendering makes the form bind to it, so the title
            // field exists when it is focused.
            _selectedRow = newCategory;
            StateHasChanged();
            // The title reference is set by the render above; focusing before StateHasChanged
            // could target the field of the previous selection.
            await title.FocusAsync();

        }

        /// <summary>
        /// Method for editing the selected customer category.
        /// </summary>
        /// <param name="toEdit">Selected <see cref="ScoringCategoryDto"/></param>
        /// <param name="toCreate">true if its about creating a new entry, false if its about editing an existing entry.</param>
        private async Task Edit(ScoringCategoryDto toEdit, bool toCreate)
        {
            var options = new DialogOptions() { MaxWidth = MaxWidth.Medium,FullWidth = true, BackdropClick = false };

            var parameters = new DialogParameters { { "CustomerCategoryViewModel", toEdit }, { "ToCreate", toCreate } };

            var dlg = DialogService.Show<CustomerCategoryEditComponent>(toCreate ? "Create" : "Edit", parameters, options);
            var state = await dlg.Result;


            // A result counts only when it carries data and was not cancelled; closing the dialog
            // any other way leaves the list untouched.
            if (state.Data != null && !state.Canceled)
            {
                if (toCreate)
                    await _scoringCategoryPageViewModel.AddNewCategory((ScoringCategoryDto)state.Data);
                else
                    await _scoringCategoryPageViewModel.UpdateCategory((ScoringCategoryDto)state.Data);

                StateHasChanged();
            }

            
        }


        /// <summary>
        /// Method which handles the click on the table row
        /// </summary>
        /// <param name="args"> Contains the the selected row</param>
        private async Task RowClicked(TableRowClickEventArgs<ScoringCategoryDto> args)
        {
            // Only the selection changes; edits made to the previously selected row stay on that
            // object until it is saved.
            _selectedRow = args.Item;
            StateHasChanged();
        }


        /// <summary>
        /// Deletes the given scoring category after the user confirmed the warning.
        /// </summary>
        /// <param name="toDelete">Scoring category to delete</param>
        private async Task Delete(ScoringCategoryDto toDelete)
        {
            // The check is on _selectedRow, yet toDelete is what is passed to the service; the
            // button always passes _selectedRow, so both are the same object.
            if (_selectedRow != null)
            {
                var parameters = new DialogParameters();
                parameters.Add("ContentText", localizer.Keys["ScoringCategories:DeleteWarningMessage"]);

                var options = new DialogOptions() {MaxWidth = MaxWidth.ExtraExtraLarge};
                var dialog = DialogService.Show<DeletePopUpComponentVer2>(localizer.Keys["ScoringCategories:DeleteWarningTitle"],
                    parameters, options);
                var result = await dialog.Result;
                // A cancelled confirmation returns before anything is removed locally or through
                // the service.
                if (result.Canceled)
                {
                    return;
                }

                // The row leaves the local list before the service call, so the table drops it
                // even if that call fails.
                _categories.Remove(_selectedRow);
                await _scoringCategoryPageViewModel.DeleteCategory(toDelete);
                // When the last category is deleted, a blank category is selected, as on a first
                // load with none.
                if (_categories.Any())
                {
                    _selectedRow = _categories.First();
                }
                else
                {
                    _selectedRow = new ScoringCategoryDto();
                }

                StateHasChanged();

            }
        }

        /// <summary>
        /// Saving the row, which was clicked and edited.
        /// </summary>
        /// <param name="toSave">Scoring category to save</param>
        private async Task Save(ScoringCategoryDto toSave)
        {
            bool toCreate = false;
            // Existence is decided by ScoringCategoryCode, so one Save button serves both new and
            // existing categories.
            if (await _scoringCategoryPageViewModel.CheckScoringCategoryExists(toSave.ScoringCategoryCode))
            {
                toCreate = false;    
            }
            else
            {
                toCreate = true;
            }

            if (toCreate)
            {
                await _scoringCategoryPageViewModel.SaveNewCategory(toSave);
            }
            else
            {
                await _scoringCategoryPageViewModel.UpdateCategory(toSave);
            }

            StateHasChanged();

        }

        /// <summary>
        /// Method for getting a pretty name for a language code
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns>language name</returns>
        private string GetLanguageText(string languageCode)
        {
            // Codes are the two-letter values also compared with the current culture; any other
            // code is shown as the raw code.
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
