/*
 * Shows a confirmation dialog for changing a registry status. It collects a free-text reason and,
 * only when the target status is Approved, a registration start date and due date. OnInitialized
 * fills in missing dates before the first render: the start defaults to now, and the due date is
 * derived from it using the validity period in months. The date pickers and the reason field write
 * straight back into the component's own members. Confirming packs the reason, plus both dates for
 * Approved, into a RegisterStatusPopUpHelperClass that becomes the dialog result; cancelling
 * returns no data.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Components.PopUp;
public class RegistryStatusUpdatePopUpComponent : ComponentBase
{
    #region Parameters

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    [Parameter]
    public string ContentText { get; set; }

    [Parameter]
    public string CurrentStatus { get; set; }

    /// <summary>
    /// Used only as the confirm button's label; the Approved check compares SelectedStatus, not
    /// this string.
    /// </summary>
    [Parameter]
    public string SelectedStatusString { get; set; }

    /// <summary>
    /// Compared case-sensitively with the name of AnswerApprovalStatusType.Approved. Any other
    /// value hides the date pickers and leaves the dates out of the result.
    /// </summary>
    [Parameter]
    public string SelectedStatus { get; set; }

    [Parameter]
    public DateTime? RegistrationStarted { get; set; }

    [Parameter]
    public DateTime? RegistrationDueDate { get; set; }

    /// <summary>
    /// Months added to the start date to derive a default due date; zero means no due date is
    /// derived.
    /// </summary>
    [Parameter]
    public int SelectedSupplierRegistryValidForMonths { get; set; }

    #endregion Parameters

    #region Properties

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    private string reasonText { get; set; } = string.Empty;

    #endregion Properties

    protected override void OnInitialized()
    {
        localizer.InitLocalizedComponent(this);
        base.OnInitialized();

        // A start date passed in by the caller is kept. Otherwise the current local time is used,
        // so the picker opens with a value.
        if (!RegistrationStarted.HasValue)
        {
            RegistrationStarted = DateTime.Now;
        }

        // A caller-supplied due date takes priority. AddMonths clamps to the end of the month, so
        // a start of 31 January plus 1 month gives the last day of February. The due date is set
        // only here, so later changes to the start date in the picker do not move it.
        if (!RegistrationDueDate.HasValue && SelectedSupplierRegistryValidForMonths != 0)
        {
            RegistrationDueDate = RegistrationStarted.Value.AddMonths(SelectedSupplierRegistryValidForMonths);
        }
    }

    private async Task No()
    {
        // Produces a canceled result with no helper object, so the caller must check for
        // cancellation before reading any data.
        MudDialog.Cancel();
    }

    private async Task Yes()
    {
        var output = new RegisterStatusPopUpHelperClass();
        output.ReasonText = reasonText;

        // Uses the same test that shows the date pickers, so the returned dates are exactly those
        // the user could see and edit. For other statuses the helper's date properties keep their
        // defaults.
        if (SelectedStatus == Enums.AnswerApprovalStatusType.Approved.ToString())
        {
            output.RegistrationStarted = RegistrationStarted;
            output.RegistrationDueDate = RegistrationDueDate;
        }

        MudDialog.Close(output);
    }

    #region Layout

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddComponentParameter(1, "Style", "border-radius: 8px;  min-width:700px;");
        builder.AddAttribute(2, "DialogContent", (RenderFragment)BuildDialogContent);
        // Numbering for the action fragment starts at 53, after the last number used in
        // BuildDialogContent, which keeps every sequence number in this component distinct.
        builder.AddAttribute(53, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(3);
        builder.AddComponentParameter(4, "Class", "mt-4 mb-4");
        builder.AddComponentParameter(5, "Style", "");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudText>(7);
            item.AddComponentParameter(8, "Style", "font-size:16px;");
            // Here ContentText is added as plain text, so any markup in it appears escaped, unlike
            // in RegistryPopUpComponent.
            item.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, ContentText)));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        if (SelectedStatus == Enums.AnswerApprovalStatusType.Approved.ToString())
        {
            builder.OpenComponent<MudGrid>(11);
            builder.AddComponentParameter(12, "Class", "mt-2");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(14);
                grid.AddComponentParameter(15, "xs", 6);
                grid.AddComponentParameter(16, "sm", 6);
                grid.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(18, "div");
                    item.AddAttribute(19, "class", "allLabels employeeSettingsTitleCss");
                    item.AddContent(20, localizer.Keys["Company:RegistrationStarted"]);
                    // The asterisk is only label text. Yes copies whatever the pickers hold
                    // without further checks.
                    item.AddContent(21, " *");
                    item.CloseElement();

                    item.OpenComponent<MudDatePicker>(23);
                    // Date formatting follows the localizer's current culture. DateChanged writes
                    // back into the parameter property itself.
                    item.AddComponentParameter(24, "Culture", localizer.CurrentCulture);
                    item.AddComponentParameter(25, "Date", RegistrationStarted);
                    item.AddComponentParameter(26, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => RegistrationStarted = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(28);
                grid.AddComponentParameter(29, "xs", 6);
                grid.AddComponentParameter(30, "sm", 6);
                grid.AddAttribute(31, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(32, "div");
                    item.AddAttribute(33, "class", "allLabels employeeSettingsTitleCss");
                    item.AddContent(34, localizer.Keys["Company:RegistrationDueDate"]);
                    item.AddContent(35, " *");
                    item.CloseElement();

                    item.OpenComponent<MudDatePicker>(37);
                    item.AddComponentParameter(38, "Culture", localizer.CurrentCulture);
                    item.AddComponentParameter(39, "Date", RegistrationDueDate);
                    item.AddComponentParameter(40, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => RegistrationDueDate = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudItem>(41);
        builder.AddComponentParameter(42, "Class", "mt-2");
        builder.AddAttribute(43, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenElement(44, "div");
            item.AddAttribute(45, "class", "allLabels");
            item.AddContent(46, localizer.Keys["Registry:StatusChangeReason"]);
            item.CloseElement();

            // A three-line field that grows with its content. ValueChanged keeps reasonText
            // current, so Yes reads the latest text, even if it is empty.
            item.OpenComponent<MudTextField<string>>(48);
            item.AddComponentParameter(49, "Lines", 3);
            item.AddComponentParameter(50, "AutoGrow", true);
            item.AddComponentParameter(51, "Value", reasonText);
            item.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => reasonText = value));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(54);
        builder.AddComponentParameter(55, "Style", "padding: 24px 32px; width:100%;");
        builder.AddComponentParameter(56, "Row", true);
        builder.AddComponentParameter(57, "Justify", Justify.SpaceBetween);
        builder.AddAttribute(58, "ChildContent", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<NewBackAndCancelButton>(59);
            buttons.AddComponentParameter(60, "ButtonText", localizer.Keys["Common:Cancel"]);
            buttons.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create(this, No));
            buttons.CloseComponent();

            buttons.OpenComponent<PrimaryButton>(63);
            // The confirm button carries the caller's target-status text instead of a fixed
            // localized key.
            buttons.AddComponentParameter(64, "ButtonText", SelectedStatusString);
            buttons.AddComponentParameter(65, "OnClick", EventCallback.Factory.Create(this, Yes));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion Layout
}
