/*
 * Leaves loading and saving to EditQuestionnaireViewModel. On init the component builds the view
 * model with the questionnaire and language services and the current UI language's two-letter
 * code, then fills it through InitializeModel with the given code. Option editing switches the
 * view model to the chosen language and hands the dialog that language's localization together
 * with the view model. After the dialog closes, the component re-renders to show the changes. Save
 * reports the view model's result in a snackbar, and only a success raises
 * OnSaveQuestionnaireSuccess.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.QuestionnaireViewModel;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SDK.Interfaces.Language;
using SDK.Interfaces.Questionnaire;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.Portal.Components.Questionnaires;

/// <summary>
/// Edits one questionnaire (a new one when QuestionnaireCode is null): its title and questions in
/// every customer language, their types and, for lists, their options and branches.
/// </summary>
public partial class EditQuestionnaireComponent : ComponentBase
{
    [Parameter] public EventCallback OnBackClicked { get; set; }

    [Parameter] public EventCallback OnSaveQuestionnaireSuccess { get; set; }

    [Parameter] public Guid? QuestionnaireCode { get; set; }

    [Inject] private IQuestionnairesService QuestionnairesService { get; set; }

    [Inject] private ILanguageService LanguageService { get; set; }

    [Inject] private IDialogService DialogService { get; set; }

    [Inject] private ISnackbar Snackbar { get; set; }

    [Inject] private ILanguageContainerService localizer { get; set; }

    private EditQuestionnaireViewModel _viewModel;
    /// <summary>
    /// Stays true until InitializeModel finishes. _viewModel is assigned before that await, but its
    /// content is not loaded until then.
    /// </summary>
    private bool _loading = true;

    protected override async Task OnInitializedAsync()
    {
        localizer.InitLocalizedComponent(this);
        // TwoLetterISOLanguageName turns a culture such as en-US into en.
        _viewModel = new EditQuestionnaireViewModel(QuestionnairesService, LanguageService) { LanguageCode = localizer.CurrentCulture.TwoLetterISOLanguageName };
        await _viewModel.InitializeModel(QuestionnaireCode);
        _loading = false;
    }

    private void AddQuestion() => _viewModel.AddQuestion();

    /// <summary>The options of one language are edited in the dialog; it changes them in place and undoes that on Cancel.</summary>
    private async Task EditOptions(QuestionnaireQuestionDto question, string languageCode)
    {
        // The view model stays on this language after the dialog closes, until another call
        // switches it.
        _viewModel.LanguageCode = languageCode;
        var localization = _viewModel.GetLocalization(question, languageCode);
        var parameters = new DialogParameters
        {
            { nameof(EditQuestionnaireQuestionOptionsPopUpComponent.ContentText), localization.QuestionText },
            { nameof(EditQuestionnaireQuestionOptionsPopUpComponent.QuestionOptions), localization.QuestionOptions },
            { nameof(EditQuestionnaireQuestionOptionsPopUpComponent.EditQuestionnaireViewModel), _viewModel },
            { nameof(EditQuestionnaireQuestionOptionsPopUpComponent.SelectedQuestionCode), question.QuestionCode },
        };
        // With BackdropClick false, a click outside the dialog does not close it.
        var options = new DialogOptions { MaxWidth = MaxWidth.Large, BackdropClick = false };
        // Awaiting Result waits for the dialog to close, and its value is not read.
        // StateHasChanged then shows whatever the dialog left in the localization.
        await DialogService.Show<EditQuestionnaireQuestionOptionsPopUpComponent>("", parameters, options).Result;
        StateHasChanged();
    }

    private async Task Save()
    {
        if (await _viewModel.Save())
        {
            Snackbar.Add(localizer.Keys["Common:SaveSuccess"], Severity.Success);
            // The parent is told only after a successful save. On failure the editor stays open
            // with its data as it was.
            await OnSaveQuestionnaireSuccess.InvokeAsync();
        }
        else
        {
            Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
        }
    }
}
