/*
 * Code-behind for the questionnaire settings page. After the first render it builds a view model
 * with the current UI language and loads it; the view model then holds all shared state, such as
 * the selected questionnaire. Handlers let the user select a questionnaire, go back, reload after
 * a save, or download an Excel template through a browser JavaScript function. Every handler uses
 * the view model, which stays null until the first render finishes.
 */
using Application.ViewModels.QuestionnaireViewModel;
using VeldaBex.Portal.Helpers;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using SDK.Interfaces.Questionnaire;
using AKSoftware.Localization.MultiLanguages;
using MudBlazor;

namespace VeldaBex.Portal.Pages;

[Layout(typeof(MainLayout))]
[Route("/questionnairesettings")]

public partial class QuestionnaireSettings : MyModulesComponentBase
{
    private const string _requiredModule = "QuestionnaireBuilderModule";

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }


    [Inject]
    private IQuestionnairesService questionnaireService {get; set;}


    [Inject]
    private ILanguageContainerService  localizer { get; set; }

    /// <summary>
    /// Stays true until Initialize finishes on the first render.
    /// </summary>
    bool _loading = true;

    private QustionnaireSettingViewModel _questionnaireSettingViewModel { get; set; }


    /// <summary>
    /// Specifies the required module for the component or website
    /// </summary>
    /// <returns>The name of required module</returns>
    protected override string GetRequiredModule()
    {
        return _requiredModule;
    }


    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Without this guard, the StateHasChanged call below would trigger another render and
        // re-run initialization in a loop.
        if (!firstRender)
            return;




        // Passes the two-letter language code, for example "en" for an English culture.
        _questionnaireSettingViewModel = new(questionnaireService,localizer.CurrentCulture.TwoLetterISOLanguageName);


        await _questionnaireSettingViewModel.Initialize();

        _loading = false;
        // A render is requested explicitly because changing state in OnAfterRenderAsync does not
        // re-render on its own.
        StateHasChanged();

        await base.OnAfterRenderAsync(firstRender);

    }

    private async Task GetTemplate()
    {

        var excelStream = await _questionnaireSettingViewModel.DownloadTemplate();

        // A null stream means nothing is downloaded.
        if(excelStream != null)
        {

            var fileName = "Questionnaire Template.xlsx";

            // The using statement disposes the stream reference once the interop call has
            // completed.
            using var streamRef = new DotNetStreamReference(excelStream);

            await JS.InvokeVoidAsync("downloadFileFromStream",fileName, streamRef);
        }
    }


    private async Task SelectQuestionnaire(QuestionnaireInfoDto selected)
    {
        _questionnaireSettingViewModel.SelectedQuestionnaireInfo = selected;
        StateHasChanged();
    }

    private async Task QuestionnaireSaved()
    {
        _questionnaireSettingViewModel.SelectedQuestionnaireInfo = null;
        // Reloads the view model so the saved changes appear after the selection is cleared.
        await _questionnaireSettingViewModel.Initialize();
        StateHasChanged();
    }

    private async Task BackClicked()
    {
        _questionnaireSettingViewModel.SelectedQuestionnaireInfo = null;
        StateHasChanged();

    }

}
