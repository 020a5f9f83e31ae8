/*
 * Lists questionnaire replies for one organization as expansion panels, each showing title,
 * last-modified date and a colored, localized status. On initialization it builds a view model
 * from the injected questionnaire service and the organization id and awaits its load, showing a
 * spinner until then. Each panel hosts a QuestionnaireApprove child for one reply code. When that
 * child reports an approval action, the component re-fetches the reply's status from the service,
 * updates the matching list item in place and re-renders. If the loaded list is null or empty, a
 * localized "not found" message is shown instead.
 */
using AKSoftware.Localization.MultiLanguages;

using Application.ViewModels.QuestionnaireViewModel;

using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using MudBlazor;

using SDK.Interfaces.Questionnaire;

namespace VeldaBex.Portal.Components.Questionnaires;

public class QuestionnaireRepliesComponent : ComponentBase
{
    /// <summary>
    /// Read only in OnInitializedAsync, so changing it after the component has initialized does not
    /// reload the replies.
    /// </summary>
    [Parameter]
    public int SelectedOrganizationId { get; set; }

    /// <summary>
    /// Created in OnInitializedAsync before loading is cleared, so every render that gets past the
    /// loading check finds it non-null.
    /// </summary>
    private QuestionnaireRepliesViewModel _questionnaireRepliesViewModel { get; set; }

    /// <summary>
    /// Starts true so the first render, which happens before the view model finishes loading, shows
    /// only the spinner.
    /// </summary>
    private bool loading = true;

    /// <summary>
    /// The three outcomes are mutually exclusive: spinner while loading, panels when there is at
    /// least one reply, otherwise the not-found text. The early returns keep them apart.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (loading)
        {
            builder.OpenComponent<LoadingSpinner.LoadingSpinner>(0);
            builder.CloseComponent();
            return;
        }

        if (_questionnaireRepliesViewModel.QuestionnaireReplies != null && _questionnaireRepliesViewModel.QuestionnaireReplies.Any())
        {
            builder.OpenComponent<MudItem>(1);
            builder.AddComponentParameter(2, "Class", "pe-4 ps-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudExpansionPanels>(4);
                itemBuilder.AddComponentParameter(5, "Class", "mt-10");
                itemBuilder.AddComponentParameter(6, "Outlined", true);
                itemBuilder.AddComponentParameter(7, "Elevation", 0);
                // With MultiExpansion false, opening one panel collapses any other open one.
                itemBuilder.AddComponentParameter(8, "MultiExpansion", false);
                itemBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(panelsBuilder =>
                {
                    // The loop variable is new on each iteration, so the title, status and
                    // callback lambdas of each panel refer to their own reply.
                    foreach (QuestionnaireReplyMiniDto reply in _questionnaireRepliesViewModel.QuestionnaireReplies)
                    {
                        panelsBuilder.OpenComponent<MudExpansionPanel>(10);
                        panelsBuilder.AddComponentParameter(11, "Class", "expanpanelCss mt-4");
                        panelsBuilder.AddComponentParameter(12, "Dense", false);
                        panelsBuilder.AddComponentParameter(13, "HideIcon", false);
                        panelsBuilder.AddAttribute(14, "TitleContent", (RenderFragment)(titleBuilder =>
                        {
                            titleBuilder.OpenComponent<MudStack>(15);
                            titleBuilder.AddComponentParameter(16, "Style", "padding:3px 10px;");
                            titleBuilder.AddComponentParameter(17, "Row", true);
                            titleBuilder.AddComponentParameter(18, "Justify", Justify.SpaceBetween);
                            titleBuilder.AddComponentParameter(19, "AlignItems", AlignItems.Center);
                            titleBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(rowBuilder =>
                            {
                                rowBuilder.OpenComponent<MudStack>(21);
                                rowBuilder.AddComponentParameter(22, "Spacing", 0);
                                rowBuilder.AddComponentParameter(23, "Justify", Justify.FlexStart);
                                rowBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(textBuilder =>
                                {
                                    textBuilder.OpenComponent<MudText>(25);
                                    textBuilder.AddComponentParameter(26, "Style", "text-align:start;");
                                    textBuilder.AddComponentParameter(27, "Typo", Typo.h5);
                                    textBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(b => b.AddContent(29, reply.QuestionnaireTitle)));
                                    textBuilder.CloseComponent();
                                    textBuilder.AddMarkupContent(30, "\r\n                                    ");
                                    textBuilder.OpenComponent<MudText>(31);
                                    textBuilder.AddComponentParameter(32, "Style", "color:darkgrey; font-size:14px; text-align: left;");
                                    // Formatted with the current culture's short date pattern.
                                    textBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(b => b.AddContent(34, reply.ModifiedDate.ToShortDateString())));
                                    textBuilder.CloseComponent();
                                }));
                                rowBuilder.CloseComponent();

                                // Status is a string compared with enum names: "Approved" is green
                                // (Success), "Rejected" is red (Error), and any other value keeps
                                // the default color.
                                var statusColor = Color.Default;
                                if (reply.Status == Enums.ReplyStatusType.Approved.ToString())
                                    statusColor = Color.Success;
                                else if (reply.Status == Enums.ReplyStatusType.Rejected.ToString())
                                    statusColor = Color.Error;

                                rowBuilder.OpenComponent<MudText>(35);
                                rowBuilder.AddComponentParameter(36, "Color", statusColor);
                                // The localization key is built from the raw status, for example
                                // status "Rejected" reads the key "Questionnaires:Rejected".
                                rowBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(b => b.AddContent(38, localizer.Keys["Questionnaires:" + reply.Status])));
                                rowBuilder.CloseComponent();
                            }));
                            titleBuilder.CloseComponent();
                        }));
                        panelsBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(contentBuilder =>
                        {
                            contentBuilder.OpenComponent<Pages.QuestionnaireApprove>(40);
                            // The child raises this with a reply code; GetReplyStatus then
                            // refreshes that reply's status in the list.
                            contentBuilder.AddComponentParameter(41, "OnQuestionApproval", EventCallback.Factory.Create<Guid>(this, GetReplyStatus));
                            contentBuilder.AddComponentParameter(42, "ReplyCode", reply.ReplyCode);
                            contentBuilder.CloseComponent();
                        }));
                        panelsBuilder.CloseComponent();
                    }
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(43, "div");
        builder.AddContent(44, localizer.Keys["Questionnaires:RepliesNotFound"]);
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // The view model receives the service and organization id here, so the parameter value at
        // first initialization decides which replies are shown.
        _questionnaireRepliesViewModel = new QuestionnaireRepliesViewModel(QuestionnaireService, SelectedOrganizationId);
        await _questionnaireRepliesViewModel.InitializeModel();

        loading = false;

        StateHasChanged();
    }

    /// <summary>
    /// Asks the service for the current status instead of trusting the child, then writes it into
    /// the matching list item so the title's color and label follow on the next render.
    /// </summary>
    private async Task GetReplyStatus(Guid replyCode)
    {
        var newStatus = await QuestionnaireService.GetReplyStatus(replyCode);

        // Matches on ReplyCode. An unknown code leaves the list unchanged, and the component still
        // re-renders.
        var reply = _questionnaireRepliesViewModel.QuestionnaireReplies.Where(r => r.ReplyCode == replyCode).FirstOrDefault();

        if (reply != null)
            reply.Status = newStatus;

        // Needed because the list item is changed in place, which Blazor does not detect by
        // itself.
        StateHasChanged();
    }

    private void ApproveQuestionnaire(Guid questionnaireCode)
    {
    }

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    [Inject]
    private IQuestionnairesService QuestionnaireService { get; set; }
}
