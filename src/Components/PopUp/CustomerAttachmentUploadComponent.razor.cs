/*
 * Shows a dialog for attaching files to a customer category, with all of its state held in the
 * CustomerCategoryViewModel parameter. The dialog builds its markup directly with a
 * RenderTreeBuilder and splits it into small render methods for supplier choice, expiration date,
 * help notes, file picking, the file list and the action buttons. Input controls write straight
 * back to the view model, and the next render reads those values again. Save checks the expiration
 * date and whether any files are present, then asks the view model to upload them and closes the
 * dialog only if that upload succeeds. Cancel closes the dialog without saving.
 */
using Application.ViewModels.AttachmentPageViewModel;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.Buttons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Components.PopUp;

/// <summary>
/// Renders a MudBlazor dialog and must be hosted by a MudDialogInstance, because Cancel and Save
/// close the dialog through the cascaded MudDialog.
/// </summary>
public class CustomerAttachmentUploadComponent : ComponentBase
{
    #region Private Fields

    private List<ViewOrganizationDto> _allOrganizations = new();

    private string _selectedLanguageCulture = string.Empty;

    private bool _loading = true;

    /// <summary>
    /// These three flags are never assigned, so they stay false; RenderSupplierSelection passes
    /// them to the autocomplete's ResetValueOnEmptyText, CoerceText and CoerceValue options.
    /// </summary>
    bool resetValueOnEmptyTextO;
    bool coerceTextO;
    bool coerceValueO;

    /// <summary>
    /// SVG path markup handed to MudIcon, MudButton.StartIcon, MudListItem.Icon and MudIconButton
    /// as icon content.
    /// </summary>
    private const string InfoIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"/>";
    private const string AttachFileIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16.5 6v11.5c0 2.21-1.79 4-4 4s-4-1.79-4-4V5c0-1.38 1.12-2.5 2.5-2.5s2.5 1.12 2.5 2.5v10.5c0 .55-.45 1-1 1s-1-.45-1-1V6H10v9.5c0 1.38 1.12 2.5 2.5 2.5s2.5-1.12 2.5-2.5V5c0-2.21-1.79-4-4-4S7 2.79 7 5v12.5c0 3.04 2.46 5.5 5.5 5.5s5.5-2.46 5.5-5.5V6h-1.5z\"/>";
    private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
    private const string CloudUploadIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM14 13v4h-4v-4H7l5-5 5 5h-3z\"/>";

    #endregion Private Fields

    #region Public Properties

    /// <summary>
    /// Supplied by the enclosing MudDialog; Cancel and Save call it to end the dialog with a
    /// cancelled or closed result.
    /// </summary>
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

    #endregion Public Properties

    #region Properties

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private AKSoftware.Localization.MultiLanguages.ILanguageContainerService localizer { get; set; } = null!;

    #endregion Properties

    #region Parameters

    /// <summary>
    /// Must be set before initialization, because OnInitializedAsync calls GetOrganizations on it
    /// without a null check.
    /// </summary>
    [Parameter]
    public CustomerCategoryViewModel CustomerCategoryViewModel { get; set; }

    #endregion Parameters

    #region Public Methods

    /// <summary>
    /// Registers the component with the localization service and stores the current culture name.
    /// It then loads the organizations through the view model before clearing the loading flag.
    /// StateHasChanged forces a render once the awaited load has finished.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        localizer.InitLocalizedComponent(this);
        _selectedLanguageCulture = localizer.CurrentCulture.Name;
        await CustomerCategoryViewModel.GetOrganizations();

        _loading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Closes the dialog with a cancelled result and leaves the view model's files and selections
    /// as they are.
    /// </summary>
    public void Cancel()
    {
        MudDialog.Cancel();
    }

    /// <summary>
    /// Runs each check in order and returns at the first one that fails, so nothing is uploaded
    /// until every check passes. Only a successful PostFileToWebAPI result shows the success
    /// message and closes the dialog. A failed upload keeps the dialog open so the user can retry.
    /// </summary>
    public async Task Save()
    {
        // if needs expiration, make sure a date is set
        if (CustomerCategoryViewModel.CategoryDto.NeedsExpiration)
        {
            if (!CustomerCategoryViewModel.FileExpirationDate.HasValue)
            {
                Snackbar.Add(localizer.Keys["Attachments:PleaseAddADate"], Severity.Warning);
                return;
            }
        }

        // if needs expiration, check if the date is in the past
        if (CustomerCategoryViewModel.CategoryDto.NeedsExpiration)
        {
            // The stored date, taken at midnight, is compared with the current time. An expiration
            // date of today therefore also counts as past, because today's midnight is earlier
            // than now. For example, a date set to today, checked at 10:00 today, triggers the
            // warning.
            if (CustomerCategoryViewModel.FileExpirationDate.Value.Date < DateTime.Now)
            {
                var dialogParams = new DialogParameters();
                dialogParams.Add("ContentText", localizer.Keys["Attachments:AttachmentPastDateExpirationWarning"]);
                var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall };
                // Waits for the warning dialog's result. Cancelling it stops the save, while
                // confirming it lets the save go on with the past date.
                var userCancelled = (await DialogService.Show<WarningPopUpComponent>("", dialogParams, options).Result).Canceled;
                if (userCancelled)
                {
                    return;
                }
            }
        }

        // Check that files are not empty
        if (!CustomerCategoryViewModel.Files.Any())
        {
            Snackbar.Add(localizer.Keys["Attachments:PleaseAddAfile"], Severity.Warning);
            return;
        }

        // Upload File
        var uploadStatus = await CustomerCategoryViewModel.PostFileToWebAPI();
        if (!uploadStatus)
        {
            Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
            return;
        }

        Snackbar.Add(localizer.Keys["Common:SaveSuccess"], Severity.Success);

        MudDialog.Close();
    }

    /// <summary>
    /// Supplies the autocomplete's search results from the list the view model already holds,
    /// without another server call. A null or empty search returns the whole list. Any other value
    /// keeps organizations whose Name contains it, ignoring case, so "mark" matches "Market Co".
    /// The cancellation token is not used.
    /// </summary>
    private async Task<IEnumerable<ViewOrganizationDto>> SearchOrganizations(string value, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(value))
            return CustomerCategoryViewModel.AllOrganizations;
        return CustomerCategoryViewModel.AllOrganizations.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
    }

    #endregion Public Methods

    #region Rendering

    /// <summary>
    /// Lays out a divider followed by the MudDialog, with its content and action fragments. Each
    /// sequence number is fixed for its call site so that Blazor's diff can match frames between
    /// renders. They must stay unique and unchanged across renders, and this is why numbering
    /// continues across the helper methods.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDivider>(0);
        builder.CloseComponent();
        builder.AddMarkupContent(1, "\r\n");
        builder.OpenComponent<MudDialog>(2);
        builder.AddComponentParameter(3, "Style", "max-width: 600px; border-radius: 8px; overflow:hidden");
        builder.AddAttribute(4, "DialogContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenElement(5, "div");
            contentBuilder.AddAttribute(6, "style");
            contentBuilder.OpenComponent<MudContainer>(7);
            contentBuilder.AddComponentParameter(8, "Style", "padding-top:30px;  height:420px; ");
            contentBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(containerBuilder =>
            {
                // Renders an empty container while no view model is set. The helper methods called
                // from here dereference the view model without further checks.
                if (CustomerCategoryViewModel != null)
                {
                    containerBuilder.OpenComponent<MudGrid>(10);
                    containerBuilder.AddComponentParameter(11, "Spacing", 0);
                    containerBuilder.AddAttribute(12, "ChildContent", (RenderFragment)RenderGridItems);
                    containerBuilder.CloseComponent();
                }
            }));
            contentBuilder.CloseComponent();
            contentBuilder.CloseElement();
        }));
        // The action buttons are given to the dialog as a separate fragment, so MudDialog places
        // them in its actions area apart from the scrolling content.
        builder.AddAttribute(132, "DialogActions", (RenderFragment)RenderDialogActions);
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits the grid rows in a fixed order: supplier choice, expiration date, help notes, upload
    /// button and file list. The first two appear only when their condition holds. Supplier users
    /// never see the organization picker. The date picker appears only for categories that need an
    /// expiration date, which matches the checks in Save.
    /// </summary>
    private void RenderGridItems(RenderTreeBuilder builder)
    {
        if (!CustomerCategoryViewModel.User.IsSupplier)
        {
            builder.OpenComponent<MudItem>(13);
            builder.AddComponentParameter(14, "xs", 12);
            builder.AddComponentParameter(15, "sm", 12);
            builder.AddComponentParameter(16, "Class", "mt-6");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)RenderSupplierSelection);
            builder.CloseComponent();
        }

        if (CustomerCategoryViewModel.CategoryDto.NeedsExpiration)
        {
            builder.OpenComponent<MudItem>(51);
            builder.AddComponentParameter(52, "xs", 12);
            builder.AddComponentParameter(53, "sm", 12);
            builder.AddComponentParameter(54, "Class", "mt-6");
            builder.AddAttribute(55, "ChildContent", (RenderFragment)RenderExpirationDate);
            builder.CloseComponent();
        }

        builder.OpenComponent<MudItem>(67);
        builder.AddComponentParameter(68, "xs", 12);
        builder.AddComponentParameter(69, "sm", 12);
        builder.AddComponentParameter(70, "Class", "mt-6");
        builder.AddAttribute(71, "ChildContent", (RenderFragment)RenderHelpNotes);
        builder.CloseComponent();
        builder.AddMarkupContent(76, "\r\n\r\n\r\n\r\n                        ");

        builder.OpenComponent<MudItem>(77);
        builder.AddComponentParameter(78, "xs", 12);
        builder.AddComponentParameter(79, "sm", 12);
        builder.AddComponentParameter(80, "Class", "mt-4");
        builder.AddAttribute(81, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<MudStack>(82);
            itemBuilder.AddComponentParameter(83, "Row", true);
            itemBuilder.AddComponentParameter(84, "Justify", Justify.SpaceBetween);
            itemBuilder.AddComponentParameter(85, "AlignItems", AlignItems.Center);
            itemBuilder.AddAttribute(86, "ChildContent", (RenderFragment)RenderFileUpload);
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(100, "\r\n\r\n                        ");

        builder.OpenComponent<MudItem>(101);
        builder.AddComponentParameter(102, "xs", 12);
        builder.AddComponentParameter(103, "sm", 12);
        builder.AddComponentParameter(104, "Class", "mt-4");
        builder.AddAttribute(105, "ChildContent", (RenderFragment)RenderFileList);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a label row, made of localized text, a required-field asterisk and an info tooltip,
    /// above an autocomplete bound to the view model's SelectedOrganization.
    /// </summary>
    private void RenderSupplierSelection(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(18);
        builder.AddComponentParameter(19, "Spacing", 2);
        builder.AddComponentParameter(20, "Row", true);
        builder.AddComponentParameter(21, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(22, "Justify", Justify.FlexStart);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(labelBuilder =>
        {
            labelBuilder.OpenElement(24, "div");
            labelBuilder.AddAttribute(25, "class", "allLabels");
            labelBuilder.AddContent(26, localizer.Keys["Attachments:SupplierSelection"]);
            labelBuilder.AddMarkupContent(27, "*\r\n\r\n                                    ");
            labelBuilder.OpenComponent<MudTooltip>(28);
            labelBuilder.AddComponentParameter(29, "Style", "max-width:170px;");
            labelBuilder.AddComponentParameter(30, "Text", localizer.Keys["Attachments:SupplierSelectionToolTip"]);
            labelBuilder.AddComponentParameter(31, "Color", Color.Primary);
            labelBuilder.AddComponentParameter(32, "Placement", Placement.Start);
            labelBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenComponent<MudIcon>(34);
                iconBuilder.AddComponentParameter(35, "Style", "margin-bottom:2px;");
                iconBuilder.AddComponentParameter(36, "Icon", InfoIcon);
                iconBuilder.AddComponentParameter(37, "Color", Color.Primary);
                iconBuilder.AddComponentParameter(38, "Size", Size.Small);
                iconBuilder.CloseComponent();
            }));
            labelBuilder.CloseComponent();
            labelBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(39, "\r\n\r\n\r\n                                ");

        builder.OpenComponent<MudAutocomplete<ViewOrganizationDto>>(40);
        builder.AddComponentParameter(41, "Required", true);
        builder.AddComponentParameter(42, "RequiredError", "Select an organization");
        builder.AddComponentParameter(43, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<ViewOrganizationDto>>>(SearchOrganizations));
        builder.AddComponentParameter(44, "ResetValueOnEmptyText", resetValueOnEmptyTextO);
        builder.AddComponentParameter(45, "CoerceText", coerceTextO);
        builder.AddComponentParameter(46, "CoerceValue", coerceValueO);
        // Turns a null organization into null and a null Name into an empty string, so the
        // autocomplete never shows the literal text of a missing name.
        builder.AddComponentParameter(47, "ToStringFunc", new Func<ViewOrganizationDto, string>(organization => organization == null ? null : organization.Name ?? ""));
        builder.AddComponentParameter(48, "Placeholder", localizer.Keys["Attachments:SupplierSelection"]);
        builder.AddComponentParameter(49, "Value", CustomerCategoryViewModel.SelectedOrganization);
        // Writes the chosen organization back to the view model. RenderDialogActions reads it on
        // the next render to enable or disable Save.
        builder.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<ViewOrganizationDto>(this, organization => CustomerCategoryViewModel.SelectedOrganization = organization));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a required-field label and a date picker that uses the current localizer culture for
    /// formatting. Its value is read from FileExpirationDate and written back to it, which Save
    /// then checks.
    /// </summary>
    private void RenderExpirationDate(RenderTreeBuilder builder)
    {
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "allLabels");
        builder.AddContent(58, localizer.Keys["Attachments:FileExpirationDate"]);
        builder.AddMarkupContent(59, "*\r\n                                ");
        builder.CloseElement();
        builder.AddMarkupContent(60, "\r\n                                ");
        builder.OpenComponent<MudDatePicker>(61);
        builder.AddComponentParameter(62, "AutoClose", true);
        builder.AddComponentParameter(63, "IconSize", Size.Medium);
        builder.AddComponentParameter(64, "Culture", localizer.CurrentCulture);
        builder.AddComponentParameter(65, "Date", CustomerCategoryViewModel.FileExpirationDate);
        builder.AddComponentParameter(66, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, date => CustomerCategoryViewModel.FileExpirationDate = date));
        builder.CloseComponent();
    }

    private void RenderHelpNotes(RenderTreeBuilder builder)
    {
        // Matches the category's localized help notes by language only, taking the part of the
        // culture name before the first hyphen. "de-CH" becomes "de", and a neutral name such as
        // "en" stays "en". The first match wins, and a missing view model, category, localization
        // list or match falls back to the fixed text.
        var localization = CustomerCategoryViewModel?.CategoryDto?.Localizations?
            .Where(l => l.LanguageCode == localizer.CurrentCulture.Name.Split("-")[0])
            .FirstOrDefault();
        var text = localization != null ? localization.HelpNotes : "no help notes ";

        builder.OpenComponent<MudText>(72);
        // Limits the help text to a fixed height inside the fixed-height dialog container so long
        // notes stay within it.
        builder.AddComponentParameter(73, "Style", "max-height:116px; overflow-x:auto;");
        builder.AddAttribute(74, "ChildContent", (RenderFragment)(textBuilder =>
        {
            textBuilder.AddContent(75, text);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each file chosen in the MudFileUpload is passed to the view model's UploadFiles, which
    /// decides how it joins the Files collection. The button shown here acts only as the activator
    /// that opens the browser's file picker.
    /// </summary>
    private void RenderFileUpload(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudFileUpload<IBrowserFile>>(87);
        builder.AddComponentParameter(88, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, CustomerCategoryViewModel.UploadFiles));
        builder.AddAttribute(89, "ActivatorContent", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.OpenComponent<MudButton>(90);
            buttonBuilder.AddComponentParameter(92, "Variant", Variant.Filled);
            buttonBuilder.AddComponentParameter(93, "DropShadow", false);
            buttonBuilder.AddComponentParameter(94, "Color", Color.Primary);
            buttonBuilder.AddComponentParameter(95, "Style", "padding: 12px 16px 12px 16px; width:-webkit-fill-available; text-transform:none; width:290px; height:48.5px; line-height:initial;");
            buttonBuilder.AddComponentParameter(96, "StartIcon", CloudUploadIcon);
            buttonBuilder.AddAttribute(98, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(99, localizer.Keys["Attachments:UploadFiles"]);
            }));
            buttonBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders nothing until the view model has a Files collection. Otherwise it lists each file
    /// with its name, its raw size in bytes and a delete button.
    /// </summary>
    private void RenderFileList(RenderTreeBuilder builder)
    {
        if (CustomerCategoryViewModel.Files == null)
            return;

        builder.OpenComponent<MudList<string>>(106);
        builder.AddComponentParameter(107, "Style", "overflow:hidden");
        builder.AddAttribute(108, "ChildContent", (RenderFragment)(listBuilder =>
        {
            foreach (var file in CustomerCategoryViewModel.Files)
            {
                listBuilder.OpenComponent<MudListItem<string>>(109);
                listBuilder.AddComponentParameter(110, "Style", "padding-left: 0px !important; padding-right: 0px !important;");
                listBuilder.AddComponentParameter(111, "Icon", AttachFileIcon);
                listBuilder.AddAttribute(112, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudStack>(113);
                    itemBuilder.AddComponentParameter(114, "Spacing", 3);
                    itemBuilder.AddComponentParameter(115, "Justify", Justify.SpaceBetween);
                    itemBuilder.AddComponentParameter(116, "Row", true);
                    itemBuilder.AddComponentParameter(117, "AlignItems", AlignItems.Center);
                    itemBuilder.AddAttribute(118, "ChildContent", (RenderFragment)(rowBuilder =>
                    {
                        rowBuilder.OpenElement(119, "div");
                        rowBuilder.AddContent(120, file.Name);
                        rowBuilder.AddContent(121, " ");
                        rowBuilder.OpenElement(122, "code");
                        // Shows the size exactly as reported, with no unit scaling, so a 2048-byte
                        // file reads "2048 bytes".
                        rowBuilder.AddContent(123, file.Size);
                        rowBuilder.AddContent(124, " bytes");
                        rowBuilder.CloseElement();
                        rowBuilder.CloseElement();
                        rowBuilder.AddMarkupContent(125, "\r\n                                            ");
                        rowBuilder.OpenComponent<MudIconButton>(126);
                        rowBuilder.AddComponentParameter(127, "Size", Size.Small);
                        // Each pass of a foreach loop has its own copy of the loop variable, so
                        // every delete button removes its own file rather than the last one
                        // listed.
                        rowBuilder.AddComponentParameter(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CustomerCategoryViewModel.RemoveAttachment(file)));
                        rowBuilder.AddComponentParameter(129, "Icon", DeleteIcon);
                        rowBuilder.AddComponentParameter(130, "Color", Color.Error);
                        rowBuilder.AddComponentParameter(131, "aria-label", "delete");
                        rowBuilder.CloseComponent();
                    }));
                    itemBuilder.CloseComponent();
                }));
                // Keys each list item by its file object. This lets Blazor keep the remaining
                // items matched to their own files after one is removed, instead of matching them
                // by position.
                listBuilder.SetKey(file);
                listBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a divider above a row holding a cancel button and a save button, wired to Cancel and
    /// Save.
    /// </summary>
    private void RenderDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(133);
        builder.AddComponentParameter(134, "Spacing", 0);
        builder.AddComponentParameter(135, "Class", "w-100");
        builder.AddAttribute(136, "ChildContent", (RenderFragment)(stackBuilder =>
        {
            stackBuilder.OpenComponent<MudDivider>(137);
            stackBuilder.CloseComponent();
            stackBuilder.AddMarkupContent(138, "\r\n            ");
            stackBuilder.OpenComponent<MudStack>(139);
            stackBuilder.AddComponentParameter(140, "Style", "padding: 24px 32px;");
            stackBuilder.AddComponentParameter(141, "Spacing", 3);
            stackBuilder.AddComponentParameter(142, "Justify", Justify.SpaceBetween);
            stackBuilder.AddComponentParameter(143, "AlignItems", AlignItems.Center);
            stackBuilder.AddComponentParameter(144, "Row", true);
            stackBuilder.AddAttribute(145, "ChildContent", (RenderFragment)(buttonsBuilder =>
            {
                buttonsBuilder.OpenComponent<NewBackAndCancelButton>(146);
                buttonsBuilder.AddComponentParameter(147, "OnClick", EventCallback.Factory.Create(this, Cancel));
                buttonsBuilder.AddComponentParameter(148, "ButtonText", localizer.Keys["Common:Cancel"]);
                buttonsBuilder.CloseComponent();
                buttonsBuilder.AddMarkupContent(149, "\r\n                    ");
                buttonsBuilder.OpenComponent<PrimaryButtonSave>(150);
                // Save stays disabled for non-supplier users until an organization with a nonzero
                // Id is selected. Supplier users, who never see the picker, can save without
                // choosing one.
                buttonsBuilder.AddComponentParameter(151, "IsDisabled", CustomerCategoryViewModel.SelectedOrganization.Id == 0 && !CustomerCategoryViewModel.User.IsSupplier);
                buttonsBuilder.AddComponentParameter(152, "OnClick", EventCallback.Factory.Create(this, Save));
                buttonsBuilder.AddComponentParameter(153, "ButtonText", localizer.Keys["Common:Save"]);
                buttonsBuilder.CloseComponent();
            }));
            stackBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion Rendering
}
