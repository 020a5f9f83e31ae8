/*
 * Code-behind for a page where a signed-in user reviews a supplier's questionnaire reply for the
 * company given in the route, approving or rejecting single answers or the whole reply and opening
 * its attachments. On load it builds a QuestionnaireApproveViewModel from the injected services,
 * ReplyCode and SelectedCompanyId, and works out whether any answer still needs approval. Approval
 * changes go through the view model or QuestionnairesService and then raise OnQuestionApproval
 * with the reply code. PDF attachments become a data URL shown in a drawer, while other files are
 * streamed to the browser through a JavaScript function.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.QuestionnaireViewModel;
using VeldaBex.Portal.Components;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Shared;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Questionnaire;
using System.IO;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace VeldaBex.Portal.Pages;

[Route("/questionnaire-approve/{SelectedCompanyId:int}")]
[Layout(typeof(MainLayout))]
[Authorize]
public partial class QuestionnaireApprove : ComponentBase
{
    [Parameter] public int SelectedCompanyId { get; set; }
    [Parameter] public Guid ReplyCode { get; set; }

    [Parameter]
    public EventCallback<Guid> OnQuestionApproval { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    [Inject]
    private IAttachmentService AttachmentService { get; set; }

    [Inject]
    private IQuestionnairesService QuestionnairesService { get; set; }

    private QuestionnaireApproveViewModel _questionnaireApproveViewModel { get; set; }
    /// <summary>
    /// Starts true so the page shows its loading state until OnInitializedAsync has loaded the
    /// model.
    /// </summary>
    private bool _loading { get; set; } = true;
    /// <summary>
    /// Holds a full data URL, not bare base64; it keeps the last loaded PDF when a later load
    /// yields nothing.
    /// </summary>
    private string pdfBase64 = string.Empty;
    /// <summary>
    /// Drawer visibility, flipped by ToggleDrawer on each PDF request.
    /// </summary>
    private bool open;

    private bool _replyHasAnswersThatNeedApproval { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _questionnaireApproveViewModel = new QuestionnaireApproveViewModel(QuestionnairesService, AttachmentService, ReplyCode, SelectedCompanyId);

        await _questionnaireApproveViewModel.InitializeModel();
        // True when any section's question has NeedsApproval set; sections with a null or empty
        // question list are skipped and a null flag counts as false, so two sections with flags
        // null and false give false.
        _replyHasAnswersThatNeedApproval = _questionnaireApproveViewModel.SupplierReply.ReplySections.Where(rs => rs.QuestionnaireReplyQuestionDtos != null && rs.QuestionnaireReplyQuestionDtos.Any()).SelectMany(rs => rs.QuestionnaireReplyQuestionDtos).Where(rq => rq.NeedsApproval.GetValueOrDefault()).Any();

        _loading = false;

        StateHasChanged();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    private async Task DownloadPDF(int? AttachmentId)
    {
        if (AttachmentId != null)
        {
            // The whole attachment is copied into memory and base64-encoded, so memory use grows
            // with file size.
            using var attachmentFile = await AttachmentService.DownloadFile((int)AttachmentId, CancellationToken.None);

            if (attachmentFile != null)
            {
                using MemoryStream ms = new MemoryStream();
                attachmentFile.CopyTo(ms);
                var base64 = Convert.ToBase64String(ms.ToArray());

                pdfBase64 = "data:application/pdf;base64," + base64;
            }
        }
    }

    private async Task DownloadFile(int? AttachmentId, string? filename)
    {
        if (AttachmentId != null)
        {
            // Falls back to "Template" as the download name when no filename is given.
            string fileName = @$"{(filename != null ? filename : "Template")}";

            var attachmentFile = await AttachmentService.DownloadFile((int)AttachmentId, CancellationToken.None);

            if (attachmentFile != null)
            {
                using var streamRef = new DotNetStreamReference(stream: attachmentFile);

                // The stream reference is disposed when this method returns, so the JavaScript
                // side must finish reading during this call.
                await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
            }
        }
    }

    private async Task SetApproval(QuestionnaireReplyQuestionDto question, string status)
    {
        // Only rejection asks for confirmation; cancelling leaves both the stored and in-memory
        // status untouched.
        if (status == AnswerApprovalStatusType.Rejected.ToString())
        {
            var parameters = new DialogParameters();

            parameters.Add("ContentText", localizer.Keys["Questionnaires:RejectText"]);

            var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall };
            var dialog = await DialogService.Show<WarningPopUpComponent>("", parameters, options).Result;

            if (dialog.Canceled)
            {
                return;
            }
        }

        var result = await _questionnaireApproveViewModel.SetApproveStatus(question, status);

        if (result)
        {
            //just to force the input to disable   
            question.QuestionnaireReplyAnswer.AnswerApprovalStatus = status;

            await OnQuestionApproval.InvokeAsync((Guid)question.ReplyCode);
        }

        // Runs whether or not the save succeeded: if any answer now carries this status, for
        // example one rejected answer among approved ones, the status is passed on to the reply as
        // a whole.
        if (_questionnaireApproveViewModel.GetAllQuestionnaireReplyAnswers().Where(a => a.AnswerApprovalStatus == status).Any())
        {
            _questionnaireApproveViewModel.UptateQuestionnaireReplyStatus(status);
        }

        StateHasChanged();
    }

    private async Task ApproveQuestionnaire(string status)
    {
        // Every answer's status is changed in memory after the rejection prompt, so cancelling
        // that prompt leaves the answers as they were.
        if (status == ReplyStatusType.Rejected.ToString())
        {
            var parameters = new DialogParameters();

            parameters.Add("ContentText", localizer.Keys["Questionnaires:QuestionnaireRejectText"]);

            var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall };
            var dialog = await DialogService.Show<WarningPopUpComponent>("", parameters, options).Result;

            if (dialog.Canceled)
            {
                return;
            }
        }

        // The whole reply, answers included, is saved in one call below after its status is set.
        _questionnaireApproveViewModel.GetAllQuestionnaireReplyAnswers().ForEach(a => a.AnswerApprovalStatus = status);

        _questionnaireApproveViewModel.UptateQuestionnaireReplyStatus(status);

        await QuestionnairesService.UpdateQuestionnaireReply(_questionnaireApproveViewModel.SupplierReply);

        // Re-rendered before the parent is notified so the page reflects the new statuses first.
        StateHasChanged();

        await OnQuestionApproval.InvokeAsync((Guid)_questionnaireApproveViewModel.SupplierReply.ReplyCode);
    }

    private async Task ToggleDrawer(int attachmentId, bool isPdf, string filename)
    {
        // PDFs are shown in the drawer, while other types are downloaded; for a PDF the drawer
        // toggles, so a second click closes it even though the file is fetched again.
        if (isPdf)
        {
            await DownloadPDF(attachmentId);
            open = !open;
        }
        else
        {
            await DownloadFile(attachmentId, filename);
        }
    }
}
