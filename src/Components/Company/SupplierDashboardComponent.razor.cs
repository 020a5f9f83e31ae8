/*
 * Supplier dashboard that reduces the current UI culture to its language code and has the
 * parent-supplied view model load supplier data for it. Questionnaire links navigate directly, or
 * first show a warning dialog when the questionnaire was answered in another language.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.HomePageViewModel;
using Blazored.SessionStorage;
using VeldaBex.Portal.Components.Card;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using MudBlazor;


namespace VeldaBex.Portal.Components.Company
{
    public partial class SupplierDashboardComponent
    {
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private ISessionStorageService sessionStorage { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private ILanguageContainerService localizer { get; set; }
        /// <summary>
        /// Must be set by the parent, because initialization calls into it without a null check.
        /// </summary>
        [Parameter]
        public HomePageViewModel HomepageViewModel { get; set; }

        protected override async Task OnInitializedAsync()
        {
            this.InitLocalizedComponent(localizer);
            var cultureName = localizer.CurrentCulture.ToString();  
            // Keeps only the part before the first hyphen, so "en-US" becomes "en" and a plain
            // "fr" stays "fr".
            var culture = cultureName.Split('-')[0];
            await HomepageViewModel.InitializeSupplierComponent(culture);

        }
        private async Task GoToQuestionnairePage(string QCode, bool answeredInAnotheLanguage = false)
        {
            if (answeredInAnotheLanguage)
            {
                var parameters = new DialogParameters();
                parameters.Add("ContentText", localizer.Keys["Questionnaires:AnswerInAnotherLanguageWarning"]);
                var options = new DialogOptions() { MaxWidth = MaxWidth.ExtraSmall };

                // Awaiting Result waits until the user closes the dialog.
                var result = await DialogService.Show<WarningPopUpComponent>("", parameters, options).Result;

                // Cancelling the warning stops the navigation.
                if (result.Canceled)
                {
                    return;
                }
            }
                // Navigates within the app, adding a history entry instead of reloading the page.
                NavigationManager.NavigateTo($"/questionnaire/{QCode}", forceLoad: false, replace: false);
        }
    }
}
