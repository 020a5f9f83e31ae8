/*
 * Shows a dialog with a table of the organizations held in the registration view model's
 * CheckVatListOrgs, lets the user pick one with a radio button per row, and writes the pick back
 * to that view model. Each row hosts its own radio group, but all groups read and write the single
 * _selectedOption field. Choosing a row updates that field and re-renders this component, leaving
 * only the radio whose organization Id matches it selected. Selection copies the matching
 * organization into SelectedOrganization and closes the dialog; Cancel closes it as cancelled and
 * leaves the view model untouched. The view model is changed in place, so the opener reads the
 * result from the object it passed in, not from dialog data.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.RegistrationViewModel;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Linq;

namespace VeldaBex.Portal.Components.PopUp;

public class WizardStep1UserAfmChooseOrgComponent : ComponentBase
{
    /// <summary>
    /// Starts as a fresh instance so the property is non-null outside a dialog; when a dialog
    /// supplies a cascaded instance, that instance replaces it.
    /// </summary>
    [CascadingParameter]
    MudDialogInstance MudDialog { get; set; } = new MudDialogInstance();

    [Parameter]
    public UserRegistrationViewModel UserRegistrationViewModel { get; set; }

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    /// <summary>
    /// Holds the Id of the chosen organization. It starts at 0, so before any click no radio is
    /// selected unless an organization has Id 0.
    /// </summary>
    private int _selectedOption { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDivider>(0);
        builder.CloseComponent();
        builder.OpenComponent<MudBlazor.MudDialog>(1);
        builder.AddComponentParameter(2, "Style", "width:80%; border-radius: 8px;");
        builder.AddAttribute(3, "DialogContent", (RenderFragment)(content =>
        {
            // The fixed 450px wrapper keeps the dialog height the same however many organizations
            // are listed, while the container inside it scrolls.
            content.OpenElement(4, "div");
            content.AddAttribute(5, "style", "height:450px;");
            content.OpenComponent<MudContainer>(6);
            content.AddComponentParameter(7, "Style", "padding-top:30px; overflow-y:auto; overflow-x:auto;");
            content.AddAttribute(8, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudItem>(9);
                container.AddComponentParameter(10, "xs", 12);
                container.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
                {
                    // While the view model is null the table is skipped, and the content area
                    // stays empty.
                    if (UserRegistrationViewModel != null)
                    {
                        RenderOrganizationTable(item);
                    }
                }));
                container.CloseComponent();
            }));
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.AddAttribute(12, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudStack>(13);
            actions.AddComponentParameter(14, "Spacing", 0);
            actions.AddComponentParameter(15, "Class", "w-100");
            actions.AddAttribute(16, "ChildContent", (RenderFragment)(outer =>
            {
                outer.OpenComponent<MudDivider>(17);
                outer.CloseComponent();
                outer.OpenComponent<MudStack>(18);
                outer.AddComponentParameter(19, "Style", "padding: 24px 32px; width:100%;");
                outer.AddComponentParameter(20, "Spacing", 3);
                outer.AddComponentParameter(21, "Justify", Justify.SpaceBetween);
                outer.AddComponentParameter(22, "AlignItems", AlignItems.Center);
                outer.AddComponentParameter(23, "Row", true);
                outer.AddAttribute(24, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<NewBackAndCancelButton>(25);
                    buttons.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, Cancel));
                    buttons.AddComponentParameter(27, "ButtonText", localizer.Keys["Common:Cancel"]);
                    buttons.CloseComponent();
                    buttons.OpenComponent<PrimaryButton>(28);
                    buttons.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, Selection));
                    buttons.AddComponentParameter(30, "ButtonText", localizer.Keys["Common:Select"]);
                    buttons.CloseComponent();
                }));
                outer.CloseComponent();
            }));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Writes the table frames straight into the builder of the MudItem's child content. Its
    /// sequence numbers can start again at 0 because this table is the only content of that
    /// fragment.
    /// </summary>
    private void RenderOrganizationTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<OrganizationDto>>(0);
        builder.AddComponentParameter(1, "id", "employeePageTable");
        builder.AddComponentParameter(2, "Items", UserRegistrationViewModel.CheckVatListOrgs);
        builder.AddComponentParameter(3, "Hover", false);
        builder.AddComponentParameter(4, "SortLabel", "Sort By");
        builder.AddComponentParameter(5, "Striped", true);
        builder.AddComponentParameter(6, "Elevation", 0);
        builder.AddComponentParameter(7, "FixedHeader", true);
        builder.AddComponentParameter(8, "Dense", true);
        // Virtualize renders only the rows in view, which keeps long organization lists cheap to
        // draw.
        builder.AddComponentParameter(9, "Virtualize", true);
        builder.AddComponentParameter(10, "Breakpoint", Breakpoint.None);
        builder.AddAttribute(11, "ColGroup", (RenderFragment)(cols =>
            cols.AddMarkupContent(12, "<col style=\"width:40%;\"><col style=\"width:50%;\"><col style=\"width:20%;\">")));
        builder.AddAttribute(13, "HeaderContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudTh>(14);
            header.AddAttribute(15, "ChildContent", (RenderFragment)(th => th.AddContent(16, localizer.Keys["Wizard:TradingName"])));
            header.CloseComponent();
            header.OpenComponent<MudTh>(17);
            header.AddAttribute(18, "ChildContent", (RenderFragment)(th => th.AddContent(19, localizer.Keys["Wizard:FullCompanyName"])));
            header.CloseComponent();
            header.OpenComponent<MudTh>(20);
            header.CloseComponent();
        }));
        // The table calls this template once per item and passes that item as context. The context
        // fills the two name cells and gives the row's radio its organization Id as Value.
        builder.AddAttribute(21, "RowTemplate", (RenderFragment<OrganizationDto>)(context => row =>
        {
            row.OpenComponent<MudTd>(22);
            row.AddAttribute(23, "ChildContent", (RenderFragment)(td => td.AddContent(24, context.TradingName)));
            row.CloseComponent();
            row.OpenComponent<MudTd>(25);
            row.AddAttribute(26, "ChildContent", (RenderFragment)(td => td.AddContent(27, context.Name)));
            row.CloseComponent();
            row.OpenComponent<MudTd>(28);
            row.AddAttribute(29, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudItem>(30);
                td.AddComponentParameter(31, "Class", "d-flex");
                td.AddAttribute(32, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudRadioGroup<int>>(33);
                    cell.AddComponentParameter(34, "Value", _selectedOption);
                    // Because the receiver is this component, the change re-renders it, which
                    // pushes the new _selectedOption into every row's radio group.
                    cell.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedOption = value));
                    cell.AddAttribute(36, "ChildContent", (RenderFragment)(radios =>
                    {
                        radios.OpenComponent<MudRadio<int>>(37);
                        radios.AddComponentParameter(38, "Value", context.Id);
                        radios.CloseComponent();
                    }));
                    cell.CloseComponent();
                }));
                td.CloseComponent();
            }));
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public void Cancel()
    {
        MudDialog.Cancel();
    }

    public void Selection()
    {
        // Looks the organization up by Id. If nothing was chosen and no organization has Id 0, or
        // no Id matches, SelectedOrganization becomes null. This needs the view model and its
        // CheckVatListOrgs to be non-null.
        UserRegistrationViewModel.SelectedOrganization = UserRegistrationViewModel.CheckVatListOrgs.Where(or => or.Id == _selectedOption).FirstOrDefault();
        // Closes without data, so the opener sees a result that is not cancelled and finds the
        // choice in SelectedOrganization.
        MudDialog.Close();
    }
}
