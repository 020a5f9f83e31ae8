/*
 * Runs an authenticated user through a questionnaire, chosen by the code in the route, one
 * question at a time. The markup is built by hand in BuildRenderTree instead of in Razor markup. A
 * QuestionnaireViewModel created during initialization holds the answer state: the current section
 * and question, the uploaded file, the chosen options and the expiration date. The click handlers
 * (Next, Back, Submit, UploadFiles) hand the work to that view model and then call
 * StateHasChanged, so the next render reads the updated state. Each question renderer reads
 * QuestionToShow and writes the user's input straight back into its reply answer through
 * ValueChanged callbacks.
 */
using Application.ViewModels.QuestionnaireViewModel;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Blazored.SessionStorage;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.LoadingSpinner;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Helpers;
using VeldaBex.Portal.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Questionnaire;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using QuestionType = VeldaBex.Common.Utilities.Enums.Enums.QuestionnaireQuestionType;

namespace VeldaBex.Portal.Pages
{
    /// <summary>
    /// The route segment fills QCode, which OnInitializedAsync passes to InitializeModel. Authorize
    /// means the page renders only for a signed-in user.
    /// </summary>
    [Microsoft.AspNetCore.Components.Route("/questionnaire/{QCode}")]
    [Authorize]
    [Layout(typeof(MainLayout))]
    public class Questionnaire : ComponentBase
    {

        #region Injections

        [Inject]
        IConfiguration Configuration { get; set; }

        [Inject]
        IDialogService DialogService { get; set; }
        
        [Inject]
        NavigationManager NavigationManager { get; set; }

        [Inject]
        ISessionStorageService sessionStorage { get; set; }

        [Inject]
        IJSRuntime JS { get; set; }        

        [Inject]
        ILanguageContainerService localizer { get; set; }

        [Inject]
        IAttachmentService AttachmentService { get; set; }

        [Inject]
        IQuestionnairesService QuestionnairesService { get; set; }

        /// <summary>
        /// Starts empty and is replaced by the route value before OnInitializedAsync runs.
        /// </summary>
        [Parameter]
        public string QCode { get; set; } = string.Empty;

        #endregion Injections


        #region Variables

        /// <summary>
        /// Stays true until InitializeModel has finished. While it is true, BuildRenderTree renders
        /// only the spinner and returns, so nothing reads the view model's lists before they are
        /// filled.
        /// </summary>
        bool loading = true;
        private QuestionnaireViewModel _questionnaireViewModel { get; set; }


        /// <summary>
        /// Maps an attachment category to the description of its first localization. It yields null
        /// when the category is null or has no localizations, because both steps use the
        /// null-conditional operator.
        /// </summary>
        Func<AttachmentCategoryDTO, string> converter = p => p?.Localizations.FirstOrDefault()?.Description;

        /// <summary>
        /// Receives the display text that the multiple-choice select reports through ValueChanged.
        /// The real selections go to the view model's SelectedOptions.
        /// </summary>
        string? value { get; set; } = "Nothing selected";
        IEnumerable<string> options { get; set; } = new HashSet<string>();
        #endregion

        #region OnInitialized
        /// <summary>
        /// Blazor can render once before this method finishes, at its first await. The view model
        /// is assigned before that await, and loading keeps the render on the spinner until the
        /// model is filled.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Registers this component with the language container before any Keys lookups happen
            // during rendering.
            localizer.InitLocalizedComponent(this);

            // The view model gets the questionnaire and attachment services and the configuration.
            // Every later step on this page goes through this one instance.
            _questionnaireViewModel = new QuestionnaireViewModel(QuestionnairesService, AttachmentService, Configuration);
            await _questionnaireViewModel.InitializeModel(QCode);
            // Clearing the flag and then requesting a render swaps the spinner for the not-found,
            // completed or question view.
            loading = false;
            StateHasChanged();
        }
        #endregion

        /// <summary>
        /// Sets the view model's File to null and re-renders. It makes no other change to the
        /// current answer.
        /// </summary>
        public void RemoveAttachment()
        {
            _questionnaireViewModel.File = null;
            StateHasChanged();
        }
        /// <summary>
        /// Handler for the upload control's FilesChanged callback. The file is stored on the view
        /// model first, because PostFileToWebAPI works from that property. The render afterwards
        /// lists the file held by the current reply answer.
        /// </summary>
        private async Task UploadFiles(IBrowserFile file)
        {
            _questionnaireViewModel.File = file;           
            await _questionnaireViewModel.PostFileToWebAPI();
            StateHasChanged();

        }

        /// <summary>
        /// Lets the view model move to the next question first, then looks at the question it now
        /// shows. For an attachment-upload question that has a category code, it loads that
        /// category, so the upload view can decide whether to ask for an expiration date. If there
        /// is no code, SellectedAttachmentcategoryDto keeps whatever value it already had.
        /// </summary>
        private async Task Next()
        {   
            await _questionnaireViewModel.Next();

            // QuestionType is held as a string, so the check compares it with the enum member's
            // name.
            if(_questionnaireViewModel.QuestionToShow.QuestionType == VeldaBex.Common.Utilities.Enums.Enums.QuestionnaireQuestionType.AttachmentUpload.ToString()) {

                if (_questionnaireViewModel.QuestionToShow.AttachmentCategoryCode.HasValue)
                {
                    _questionnaireViewModel.SellectedAttachmentcategoryDto = await AttachmentService.GetSingleAttachmentCategory(_questionnaireViewModel.QuestionToShow.AttachmentCategoryCode.Value, CancellationToken.None);
                }
            }
            StateHasChanged();
        }

        /// <summary>
        /// Used for both the final submit and the temporary save; the flag picks the confirmation
        /// text and is passed on to the view model. Nothing is sent until the user confirms the
        /// dialog.
        /// </summary>
        private async Task Submit(bool isTemporatySaved = false)
        {

            string text = localizer.Keys["Questionnaires:SubmitQuestionnaireText"];
            if (isTemporatySaved)
            {
                text = localizer.Keys["Questionnaires:TempSaveQuestionnaireText"];
            }

            DialogParameters parameters = new DialogParameters();
            parameters.Add(nameof(WarningPopUpComponent.ContentText), text);
            var options = new DialogOptions() { MaxWidth = MaxWidth.ExtraSmall };

            // Awaiting Result suspends the handler until the dialog closes, whether by confirm or
            // cancel.
            var dialog = await DialogService.Show<WarningPopUpComponent>("", parameters, options).Result;

            // A cancelled dialog returns before any call to the view model, so no answers are
            // saved.
            if (dialog.Canceled == true)
            {
                return;
            }

            // Only a true result sets EndQuestionnaire. That switches BuildRenderTree to the
            // completed view and hides the navigation bar. On false the user stays on the current
            // question.
            if (await _questionnaireViewModel.Submit(isTemporatySaved))
            {
                _questionnaireViewModel.EndQuestionnaire = true;
            }

            StateHasChanged();
        }

        /// <summary>
        /// The view model moves to the previous question. The re-render then shows it, using
        /// answers already stored on that question's reply.
        /// </summary>
        private async Task Back()
        {
            await _questionnaireViewModel.Back();
            StateHasChanged();
        }
        /// <summary>
        /// Reached only from the not-found view's back button. It goes to the dashboard without a
        /// full page reload and adds a history entry.
        /// </summary>
        private async Task BackToHome()
        {
            NavigationManager.NavigateTo($"/dashboard", forceLoad: false, replace: false);
        }

        /// <summary>
        /// Does nothing when the id is null or when the service returns no stream. The file name
        /// falls back to "Template" when the current question has no DownloadAttachmentFileName.
        /// </summary>
        private async Task DownloadAttachment(int? AttachmentId)
        {
            if (AttachmentId.HasValue)
            {
                var fileDownload = await AttachmentService.DownloadFile(AttachmentId.Value, CancellationToken.None);
                if (fileDownload != null)
                {
                    string fileName = _questionnaireViewModel.QuestionToShow.DownloadAttachmentFileName != null ? _questionnaireViewModel.QuestionToShow.DownloadAttachmentFileName : "Template";
                    // DotNetStreamReference lets JavaScript read the .NET stream. The using
                    // declaration disposes it once the interop call has returned.
                    using var streamRef = new DotNetStreamReference(stream: fileDownload);
                    // Calls the JavaScript function downloadFileFromStream with the file name and
                    // the stream reference.
                    await JS.InvokeVoidAsync(identifier: "downloadFileFromStream", args: [fileName, streamRef]);
                }
            }
        }

        /// <summary>
        /// Writes the value AnswerSuccess under the session key Qans and waits for it before
        /// navigating to the dashboard. Reached from the completed view's button.
        /// </summary>
        private async Task ReturnToHome()
        {
            await sessionStorage.SetItemAsStringAsync("Qans", "AnswerSuccess", default);
            NavigationManager.NavigateTo($"/dashboard", forceLoad: false, replace: false);
        }

        #region Rendering

        /// <summary>
        /// Sequence numbers are fixed for each position in the code, so Blazor's diff can match
        /// frames between renders. Each branch below therefore uses its own number. For example, an
        /// empty QuestionsList renders the not-found text in a 100px-high container, followed by
        /// the navigation bar with its home button.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (loading)
            {
                builder.OpenComponent<Components.LoadingSpinner.LoadingSpinner>(0);
                builder.CloseComponent();
                return;
            }

            // Treats a null list and an empty list the same way. Both lead to the not-found branch
            // and the shortened container.
            bool noQuestions = _questionnaireViewModel.QuestionsList == null || _questionnaireViewModel.QuestionsList.Count() == 0;

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "containerQuest");
            builder.AddAttribute(3, "style", noQuestions ? "height:100px;" : "");

            if (noQuestions)
            {
                // The empty-questions check comes first, so an ended questionnaire with no
                // questions still shows the not-found text.
                builder.AddContent(4, RenderNotFound);
            }
            else if (_questionnaireViewModel.EndQuestionnaire)
            {
                builder.AddContent(5, RenderCompleted);
            }
            else
            {
                builder.AddContent(6, RenderQuestion);
            }

            // Navigation is left out only after a successful submit. Until then every view,
            // including not-found, gets a button bar.
            if (!_questionnaireViewModel.EndQuestionnaire)
            {
                // A RenderFragment receives only a builder, so this lambda carries noQuestions
                // into RenderNavigation.
                builder.AddContent(7, navigation => RenderNavigation(navigation, noQuestions));
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Shows the localized not-found text inside a MudItem.
        /// </summary>
        private void RenderNotFound(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "mt-2 mb-2");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "span");
                content.AddContent(1, localizer.Keys["Questionnaires:QuestionnaireNotFound"]);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shown after a successful submit. It has an image, a message that depends on the save
        /// mode, and a button back to the dashboard.
        /// </summary>
        private void RenderCompleted(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Style", "overflow-y: auto; overflow-x:hidden");
            builder.AddAttribute(2, "Class", "mudPaperShiftManagementProcessStart");
            builder.AddAttribute(3, "Elevation", 0);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudContainer>(0);
                paper.AddAttribute(1, "MaxWidth", MaxWidth.Large);
                paper.AddAttribute(2, "Class", "mudContainerShifts");
                paper.AddAttribute(3, "ChildContent", (RenderFragment)(image =>
                {
                    // AddMarkupContent inserts this HTML string as it is, without encoding.
                    image.AddMarkupContent(0, "<div style=\"text-align:center;\"><div Class=\"HeadetLogoTextLogin px-4\"><img src=\"/Images/submitsuccessfully.png\" width=\"200\" height=\"200\"></div></div>");
                }));
                paper.CloseComponent();

                paper.OpenElement(4, "div");
                paper.AddAttribute(5, "class", "row");
                paper.OpenElement(6, "span");
                paper.AddAttribute(7, "class", "aftershiftManagementtext2 p-1 mt-4");
                // IsTemporarySaved on the view model chooses between the temporary-save message
                // and the completed message.
                paper.AddContent(8, _questionnaireViewModel.IsTemporarySaved
                    ? localizer.Keys["Questionnaires:TemporarySavedMessage"]
                    : localizer.Keys["Questionnaires:CompletedMessage"]);
                paper.CloseElement();
                paper.CloseElement();

                paper.OpenComponent<MudContainer>(9);
                paper.AddAttribute(10, "MaxWidth", MaxWidth.Large);
                paper.AddAttribute(11, "Class", "mudContainerShifts mt-7");
                paper.AddAttribute(12, "ChildContent", (RenderFragment)(actions =>
                {
                    actions.OpenElement(0, "div");
                    actions.AddAttribute(1, "style", "text-align:left;");
                    actions.OpenElement(2, "div");
                    actions.AddAttribute(3, "style", "justify-content: center;");
                    actions.AddAttribute(4, "class", "row");
                    actions.OpenElement(5, "div");
                    actions.AddAttribute(6, "style", "width:fit-content;");
                    actions.AddAttribute(7, "class", "ghostButton mt-4 mr-3");
                    // A plain div acts as the button. Its click runs ReturnToHome, which writes
                    // the session marker before navigating.
                    actions.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToHome));
                    actions.AddContent(9, localizer.Keys["Wizard:BackToHome"]);
                    actions.CloseElement();
                    actions.CloseElement();
                    actions.CloseElement();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the questionnaire title and a progress bar, then hands the current question to
        /// the renderer for its type.
        /// </summary>
        private void RenderQuestion(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h4");
            builder.AddAttribute(1, "class", "headerQuest");
            builder.AddContent(2, _questionnaireViewModel.QuestionnaireToAnswer.QuestionnaireTitle);
            builder.CloseElement();

            // Progress is the current question's SortOrder as a share of MaxSortOrder, rounded to
            // a whole percent. For example, 3 of 8 gives 37.5, which Math.Round's default to-even
            // rule turns into 38. The casts make this a double division, so a MaxSortOrder of 0
            // gives Infinity, or NaN for 0/0, instead of throwing.
            _questionnaireViewModel.percentageCompleted = Math.Round((double)_questionnaireViewModel.QuestionToShow.SortOrder / (double)_questionnaireViewModel.MaxSortOrder * 100d);

            builder.OpenComponent<MudProgressLinear>(3);
            builder.AddAttribute(4, "Style", "margin-bottom: 50px !important;");
            builder.AddAttribute(5, "Rounded", true);
            builder.AddAttribute(6, "Color", Color.Primary);
            builder.AddAttribute(7, "Size", Size.Large);
            builder.AddAttribute(8, "Value", _questionnaireViewModel.percentageCompleted);
            builder.AddAttribute(9, "Class", "my-7 mt-6");
            builder.CloseComponent();

            var sectionQuestions = _questionnaireViewModel.SectionToShow.QuestionnaireReplyQuestionDtos;
            // If the current section has no questions, only the title and progress bar are
            // rendered and the question container is left out.
            if (sectionQuestions == null || sectionQuestions.Count() == 0)
            {
                return;
            }

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "question-container");
            builder.AddAttribute(12, "style", "overflow-y: auto; height: calc(100% - 130px);");

            // Compared as strings against the enum names. A type that matches none of the six
            // branches leaves the container empty.
            string questionType = _questionnaireViewModel.QuestionToShow.QuestionType;
            if (questionType == QuestionType.FreeText.ToString())
            {
                builder.AddContent(13, RenderFreeTextQuestion);
            }
            else if (questionType == QuestionType.AttachmentUpload.ToString())
            {
                builder.AddContent(14, RenderAttachmentUploadQuestion);
            }
            else if (questionType == QuestionType.AttachmentDownload.ToString())
            {
                builder.AddContent(15, RenderAttachmentDownloadQuestion);
            }
            else if (questionType == QuestionType.SingleChoice.ToString())
            {
                builder.AddContent(16, RenderSingleChoiceQuestion);
            }
            else if (questionType == QuestionType.Numeric.ToString())
            {
                builder.AddContent(17, RenderNumericQuestion);
            }
            else if (questionType == QuestionType.MultipleChoice.ToString())
            {
                builder.AddContent(18, RenderMultipleChoiceQuestion);
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Adds the header block only when the current question has a non-empty header.
        /// </summary>
        private void RenderQuestionHeader(RenderTreeBuilder builder)
        {
            if (!string.IsNullOrEmpty(_questionnaireViewModel.QuestionToShow.Header))
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "allLabelsQuestionHeader");
                builder.AddContent(2, _questionnaireViewModel.QuestionToShow.Header);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Adds the footer block only when the current question has a non-empty footer.
        /// </summary>
        private void RenderQuestionFooter(RenderTreeBuilder builder)
        {
            if (!string.IsNullOrEmpty(_questionnaireViewModel.QuestionToShow.Footer))
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "allLabelsQuestionFooter");
                builder.AddContent(2, _questionnaireViewModel.QuestionToShow.Footer);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// The number shown is the count of QuestionsList, not the question's position. With five
        /// questions, every question is labelled "5.".
        /// </summary>
        private void RenderQuestionTitle(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "AlignItems", AlignItems.End);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(0, "div");
                title.AddAttribute(1, "class", "question-number2");
                title.AddContent(2, _questionnaireViewModel.QuestionsList.Count());
                title.AddMarkupContent(3, ".");
                title.CloseElement();
                title.OpenElement(4, "div");
                title.AddAttribute(5, "class", "allLabelsQuestion2");
                title.AddContent(6, _questionnaireViewModel.QuestionToShow.QuestionValue);
                title.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Header, title and a text field share one MudItem. The footer is rendered after the item,
        /// outside it.
        /// </summary>
        private void RenderFreeTextQuestion(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "mb-2");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.AddContent(0, RenderQuestionHeader);
                item.AddContent(1, RenderQuestionTitle);
                item.OpenComponent<MudTextField<string>>(2);
                item.AddAttribute(3, "id", "streetAddress");
                // Immediate makes MudBlazor raise ValueChanged on each keystroke instead of on
                // blur. Typed text reaches AnswerStringValue even if Next is clicked straight
                // away.
                item.AddAttribute(4, "Immediate", true);
                item.AddAttribute(5, "Value", _questionnaireViewModel.QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue);
                item.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, answer => _questionnaireViewModel.QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue = answer));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddContent(3, RenderQuestionFooter);
        }

        /// <summary>
        /// Renders the header, a template link when the question has a download attachment, the
        /// title, and the upload button. It then lists the uploaded file and, when needed, asks for
        /// an expiration date.
        /// </summary>
        private void RenderAttachmentUploadQuestion(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Spacing", 0);
            builder.AddAttribute(2, "Row", true);
            builder.AddAttribute(3, "Justify", Justify.FlexStart);
            builder.AddAttribute(4, "AlignItems", AlignItems.Center);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(heading =>
            {
                heading.AddContent(0, RenderQuestionHeader);
                if (_questionnaireViewModel.QuestionToShow.DownloadAttachmentId.HasValue)
                {
                    heading.OpenComponent<MudLink>(1);
                    // The lambda reads DownloadAttachmentId when the link is clicked, not when it
                    // is rendered.
                    heading.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadAttachment(_questionnaireViewModel.QuestionToShow.DownloadAttachmentId)));
                    heading.AddAttribute(3, "Style", "font-size: 14px; margin-left: 0px !important;");
                    heading.AddAttribute(4, "Class", "ml-2");
                    heading.AddAttribute(5, "ChildContent", (RenderFragment)(link => link.AddContent(0, localizer.Keys["Questionnaires:DownloadTemplate"])));
                    heading.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.AddContent(6, RenderQuestionTitle);

            builder.OpenComponent<MudItem>(7);
            builder.AddAttribute(8, "xs", 12);
            builder.AddAttribute(9, "sm", 12);
            builder.AddAttribute(10, "Class", "mt-6 mb-2");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(0);
                item.AddAttribute(1, "Row", true);
                item.AddAttribute(2, "Justify", Justify.SpaceBetween);
                item.AddAttribute(3, "AlignItems", AlignItems.Center);
                item.AddAttribute(4, "ChildContent", (RenderFragment)(upload =>
                {
                    upload.OpenComponent<MudFileUpload<IBrowserFile>>(0);
                    // Typing the callback on a single IBrowserFile makes the control deliver one
                    // file per selection, which goes to UploadFiles.
                    upload.AddAttribute(1, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, UploadFiles));
                    upload.AddAttribute(2, "ActivatorContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<MudButton>(0);
                        button.AddAttribute(2, "Variant", Variant.Filled);
                        button.AddAttribute(3, "Color", Color.Primary);
                        button.AddAttribute(4, "DropShadow", false);
                        button.AddAttribute(5, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none; width:290px; height:48.5px; line-height:initial;");
                        button.AddAttribute(6, "StartIcon", Icons.Material.Filled.CloudUpload);
                        button.AddAttribute(8, "ChildContent", (RenderFragment)(label => label.AddContent(0, localizer.Keys["Attachments:UploadFiles"])));
                        button.CloseComponent();
                    }));
                    upload.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(12);
            builder.AddAttribute(13, "xs", 12);
            builder.AddAttribute(14, "sm", 12);
            builder.AddAttribute(15, "Class", "mt-6");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(item =>
            {
                // The list reads the file held by the current reply answer, not the view model's
                // File property.
                var uploadedFile = _questionnaireViewModel.QuestionToShow.QuestionnaireReplyAnswer.File;
                if (uploadedFile != null)
                {
                    item.OpenComponent<MudListItem<string>>(0);
                    // Keying the list item on the file object makes Blazor build a new item when a
                    // different file is uploaded, instead of reusing the old one.
                    item.SetKey(uploadedFile);
                    item.AddAttribute(1, "Style", "padding-left: 0px !important; padding-right: 0px !important;");
                    item.AddAttribute(2, "Icon", Icons.Material.Filled.AttachFile);
                    item.AddAttribute(3, "ChildContent", (RenderFragment)(listItem =>
                    {
                        listItem.OpenComponent<MudStack>(0);
                        listItem.AddAttribute(1, "Spacing", 3);
                        listItem.AddAttribute(2, "Justify", Justify.SpaceBetween);
                        listItem.AddAttribute(3, "Row", true);
                        listItem.AddAttribute(4, "AlignItems", AlignItems.Center);
                        listItem.AddAttribute(5, "ChildContent", (RenderFragment)(details =>
                        {
                            details.OpenElement(0, "div");
                            details.AddContent(1, uploadedFile.FileName);
                            details.AddContent(2, " ");
                            details.OpenElement(3, "code");
                            // Shows the raw FileSize value followed by the word bytes.
                            details.AddContent(4, uploadedFile.FileSize);
                            details.AddContent(5, " bytes");
                            details.CloseElement();
                            details.CloseElement();
                        }));
                        listItem.CloseComponent();
                    }));
                    item.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // The date picker appears only when the category loaded in Next needs an expiration
            // date and a file has already been uploaded. It reads SellectedAttachmentcategoryDto
            // directly.
            if (_questionnaireViewModel.SellectedAttachmentcategoryDto.NeedsExpiration && _questionnaireViewModel.QuestionToShow.QuestionnaireReplyAnswer.File != null)
            {
                builder.OpenComponent<MudItem>(17);
                builder.AddAttribute(18, "xs", 12);
                builder.AddAttribute(19, "sm", 12);
                builder.AddAttribute(20, "Class", "mt-6 mb-2");
                builder.AddAttribute(21, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(0, "div");
                    item.AddAttribute(1, "class", "allLabels");
                    item.AddContent(2, localizer.Keys["Attachments:FileExpirationDate"]);
                    item.AddMarkupContent(3, "*");
                    item.CloseElement();
                    item.OpenComponent<MudDatePicker>(4);
                    item.AddAttribute(5, "AutoClose", true);
                    item.AddAttribute(6, "IconSize", Size.Medium);
                    // Uses the localizer's current culture, so dates are shown in the language the
                    // page is using.
                    item.AddAttribute(7, "Culture", localizer.CurrentCulture);
                    item.AddAttribute(8, "Date", _questionnaireViewModel.FileExpirationDate);
                    // The chosen date, or null when cleared, is written straight to the view
                    // model's FileExpirationDate.
                    item.AddAttribute(9, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, date => _questionnaireViewModel.FileExpirationDate = date));
                    item.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.AddContent(22, RenderQuestionFooter);
        }

        /// <summary>
        /// A download question asks for no answer. It shows the header and title, then the file
        /// name and a download button when an attachment id is set.
        /// </summary>
        private void RenderAttachmentDownloadQuestion(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Spacing", 0);
            builder.AddAttribute(2, "Row", true);
            builder.AddAttribute(3, "Justify", Justify.FlexStart);
            builder.AddAttribute(4, "AlignItems", AlignItems.Center);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(heading =>
            {
                heading.AddContent(0, RenderQuestionHeader);
                heading.AddContent(1, RenderQuestionTitle);
            }));
            builder.CloseComponent();

            // Without a DownloadAttachmentId only the header and title are rendered.
            if (_questionnaireViewModel.QuestionToShow.DownloadAttachmentId.HasValue)
            {
                builder.OpenComponent<MudStack>(6);
                builder.AddAttribute(7, "Class", "mt-4 ps-5");
                builder.AddAttribute(8, "Row", true);
                builder.AddAttribute(9, "Justify", Justify.SpaceBetween);
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(download =>
                {
                    download.OpenComponent<MudText>(0);
                    download.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, _questionnaireViewModel.QuestionToShow.DownloadAttachmentFileName)));
                    download.CloseComponent();
                    download.OpenComponent<MudIconButton>(2);
                    download.AddAttribute(3, "Size", Size.Small);
                    download.AddAttribute(4, "Icon", Icons.Material.Filled.FileDownload);
                    download.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadAttachment(_questionnaireViewModel.QuestionToShow.DownloadAttachmentId)));
                    download.AddAttribute(6, "Color", Color.Primary);
                    download.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The select is rendered only when the question has at least one option. Otherwise only
        /// the header, title and footer appear.
        /// </summary>
        private void RenderSingleChoiceQuestion(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "mb-2");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.AddContent(0, RenderQuestionHeader);
                item.AddContent(1, RenderQuestionTitle);

                var questionOptions = _questionnaireViewModel.QuestionToShow.QuestionnaireQuestionOptions;
                if (questionOptions != null && questionOptions.Count() > 0)
                {
                    item.OpenComponent<MudSelect<string>>(2);
                    item.AddAttribute(3, "AnchorOrigin", Origin.BottomCenter);
                    // Both the value and the ValueChanged target are AnswerStringValue. The stored
                    // answer is the chosen option's text, because RenderQuestionOptions uses the
                    // text as each item's value.
                    item.AddAttribute(4, "Value", _questionnaireViewModel.QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue);
                    item.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, answer => _questionnaireViewModel.QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue = answer));
                    item.AddAttribute(6, "ChildContent", (RenderFragment)RenderQuestionOptions);
                    item.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.AddContent(3, RenderQuestionFooter);
        }

        /// <summary>
        /// The numeric field binds to AnswerNumValue as a nullable decimal, so clearing the field
        /// stores null.
        /// </summary>
        private void RenderNumericQuestion(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "mb-2");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.AddContent(0, RenderQuestionHeader);
                item.AddContent(1, RenderQuestionTitle);
                item.OpenComponent<MudNumericField<decimal?>>(2);
                item.AddAttribute(3, "Culture", localizer.CurrentCulture);
                // "n0" shows no decimal places, with grouping taken from the current culture. Min
                // 0 stops the field from stepping below zero.
                item.AddAttribute(4, "Format", "n0");
                item.AddAttribute(5, "Variant", Variant.Text);
                item.AddAttribute(6, "Min", 0m);
                item.AddAttribute(7, "Value", _questionnaireViewModel.QuestionToShow.QuestionnaireReplyAnswer.AnswerNumValue);
                item.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, answer => _questionnaireViewModel.QuestionToShow.QuestionnaireReplyAnswer.AnswerNumValue = answer));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddContent(3, RenderQuestionFooter);
        }

        /// <summary>
        /// With MultiSelection on, the chosen options travel through SelectedValues into the view
        /// model's SelectedOptions. Value and ValueChanged only carry the select's display text
        /// into the page's value field.
        /// </summary>
        private void RenderMultipleChoiceQuestion(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "mb-2");
            builder.AddAttribute(2, "xs", 12);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.AddContent(0, RenderQuestionHeader);
                item.AddContent(1, RenderQuestionTitle);
                item.OpenComponent<MudSelect<string>>(2);
                item.AddAttribute(3, "AnchorOrigin", Origin.BottomCenter);
                item.AddAttribute(4, "MultiSelection", true);
                item.AddAttribute(5, "Value", value);
                item.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, selected => value = selected));
                item.AddAttribute(7, "SelectedValues", _questionnaireViewModel.SelectedOptions);
                item.AddAttribute(8, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<string>>(this, selected => _questionnaireViewModel.SelectedOptions = selected));
                item.AddAttribute(9, "ChildContent", (RenderFragment)RenderQuestionOptions);
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddContent(4, RenderQuestionFooter);
        }

        /// <summary>
        /// Options are listed by SortOrder. Each option's text is both its value and its label, so
        /// an answer stores the option text and not an id.
        /// </summary>
        private void RenderQuestionOptions(RenderTreeBuilder builder)
        {
            foreach (var option in _questionnaireViewModel.QuestionToShow.QuestionnaireQuestionOptions.OrderBy(s => s.SortOrder))
            {
                builder.OpenComponent<MudSelectItem<string>>(0);
                builder.AddAttribute(1, "Value", option.QuestionOptionText);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, option.QuestionOptionText)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Chooses the buttons from three cases checked in order: no questions gives a home button;
        /// the last question gives Submit only; any other question gives Temporary save and Next. A
        /// Back button is added in front whenever there is more than one question.
        /// </summary>
        private void RenderNavigation(RenderTreeBuilder builder, bool noQuestions)
        {
            builder.OpenComponent<MudStack>(0);
            // Spacing and justification change with noQuestions, so the lone home button sits at
            // the start of the bar.
            builder.AddAttribute(1, "Spacing", noQuestions ? 0 : 3);
            builder.AddAttribute(2, "Style", "position: absolute; bottom: 0;width: 100%; background-color:white !important;");
            builder.AddAttribute(3, "Justify", noQuestions ? Justify.FlexStart : Justify.SpaceBetween);
            builder.AddAttribute(4, "Row", true);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<MudItem>(0);
                buttons.AddAttribute(1, "ChildContent", (RenderFragment)(backItem =>
                {
                    // Depends only on the question count and not on position. With three
                    // questions, Back is shown even on the first one.
                    if (_questionnaireViewModel.QuestionsList != null && _questionnaireViewModel.QuestionsList.Count() > 1)
                    {
                        backItem.OpenComponent<NewBackAndCancelButton>(0);
                        backItem.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, Back));
                        backItem.AddAttribute(2, "ButtonText", localizer.Keys["Common:Back"]);
                        backItem.CloseComponent();
                    }
                }));
                buttons.CloseComponent();

                if (noQuestions)
                {
                    // With no questions, the home button calls BackToHome. That navigates away
                    // without writing the session marker, unlike ReturnToHome.
                    buttons.OpenComponent<MudStack>(2);
                    buttons.AddAttribute(3, "Row", true);
                    buttons.AddAttribute(4, "Justify", Justify.FlexStart);
                    buttons.AddAttribute(5, "ChildContent", (RenderFragment)(home =>
                    {
                        home.OpenComponent<NewBackAndCancelButton>(0);
                        home.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, BackToHome));
                        home.AddAttribute(2, "ButtonText", localizer.Keys["Common:Back"]);
                        home.CloseComponent();
                    }));
                    buttons.CloseComponent();
                    return;
                }

                // On the last question only Submit is offered. Neither Temporary save nor Next is
                // rendered.
                if (_questionnaireViewModel.LastQuestion)
                {
                    buttons.OpenComponent<MudItem>(6);
                    buttons.AddAttribute(7, "ChildContent", (RenderFragment)(submitItem =>
                    {
                        submitItem.OpenComponent<PrimaryButton>(0);
                        // Submit(false) makes it a final submission, confirmed with the submit
                        // text.
                        submitItem.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, () => Submit(false)));
                        submitItem.AddAttribute(2, "ButtonText", localizer.Keys["Questionnaires:Submit"]);
                        submitItem.CloseComponent();
                    }));
                    buttons.CloseComponent();
                    return;
                }

                buttons.OpenComponent<MudStack>(8);
                buttons.AddAttribute(9, "Row", true);
                buttons.AddAttribute(10, "Spacing", 3);
                buttons.AddAttribute(11, "ChildContent", (RenderFragment)(actions =>
                {
                    if (!_questionnaireViewModel.LastQuestion)
                    {
                        actions.OpenComponent<MudItem>(0);
                        actions.AddAttribute(1, "ChildContent", (RenderFragment)(saveItem =>
                        {
                            saveItem.OpenComponent<NewBackAndCancelButton>(0);
                            // A temporary save goes through the same dialog with its own text, and
                            // is passed to the view model's Submit with the flag set to true.
                            saveItem.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, () => Submit(true)));
                            saveItem.AddAttribute(2, "ButtonText", localizer.Keys["Questionnaires:TemporarySave"]);
                            saveItem.CloseComponent();
                        }));
                        actions.CloseComponent();
                    }

                    actions.OpenComponent<MudItem>(2);
                    actions.AddAttribute(3, "ChildContent", (RenderFragment)(nextItem =>
                    {
                        nextItem.OpenComponent<PrimaryButton>(0);
                        // Next advances through the view model and may load an attachment category
                        // before re-rendering.
                        nextItem.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, Next));
                        nextItem.AddAttribute(2, "ButtonText", localizer.Keys["Common:Next"]);
                        nextItem.CloseComponent();
                    }));
                    actions.CloseComponent();
                }));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion
    }
}
