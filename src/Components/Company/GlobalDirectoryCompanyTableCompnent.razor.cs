/*
 * Renders a global company directory search: a filter panel bound to
 * CompanyPageViewModel.SearchOrg (name, VAT, countries, CPV categories) above a multi-select
 * results table over CompanyPageViewModel.OrganizationsToShow. BuildRenderTree builds the tree by
 * hand and hands off to BuildSearchArea and BuildResultsTable; each render reads the view model's
 * current values. The search button awaits the view model's search while a local loading flag
 * drives the table spinner, then sets the empty-result text.
 * CompanyPageViewModel.SelectedCompanies is the shared state: the table writes it, the buttons
 * read it to enable or disable themselves, and both invite paths pass the whole view model to the
 * email dialog. A row's resend action puts that row in the set only while its dialog is open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Services.Common;
using Application.ViewModels.CompanyPageViewModel;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Models;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using SDK.Interfaces.Email;
using SDK.Interfaces.Language;

namespace VeldaBex.Portal.Components.Company
{
    /// <summary>
    /// Builds its markup in code rather than in a Razor template, so every frame needs an explicit,
    /// constant sequence number.
    /// </summary>
    public class GlobalDirectoryCompanyTableCompnent : ComponentBase
    {
        /// <summary>
        /// Supplies xTenant, the tenant value passed when loading email languages for the invite
        /// dialogs.
        /// </summary>
        [Inject]
        private ApiOptions ApiOptions { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Inject]
        private ILanguageService LanguageService { get; set; }

        [Inject]
        private IEmailService EmailService { get; set; }

        [Inject]
        private ISnackbar? Snackbar { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Must be set by the parent before the first render, because the render fragments
        /// dereference SearchOrg, SelectedCompanies and OrganizationsToShow without null checks.
        /// </summary>
        [Parameter]
        public CompanyPageViewModel CompanyPageViewModel { get; set; }
        /// <summary>
        /// Invoked with no argument once CompanyPageViewModel.Edit has finished for a clicked row,
        /// so the parent reads the chosen company from the view model it shares.
        /// </summary>
        [Parameter]
        public EventCallback OnEdit { get; set; }
        /// <summary>
        /// Filled by the reference capture once the table has rendered; it stays null before the
        /// first render.
        /// </summary>
        private MudTable<ViewOrganizationDto> OrganizationTable;

        /// <summary>
        /// True only while SearchOrganizations awaits the view model. It feeds the table's Loading
        /// parameter, which swaps the rows for LoadingContent.
        /// </summary>
        private bool _loadingCompanies;
        /// <summary>
        /// Empty until a search returns no rows, so before any search the table's no-records area
        /// shows nothing rather than a "no matches" message.
        /// </summary>
        private string _emptyTableText = string.Empty;

        /// <summary>
        /// Nests a paper, a stack and two full-width items. The outer frames use 0–9 and 109–111,
        /// the search area 10–107 and the table 112–182. The renderer diffs frames by these
        /// numbers, so new content needs numbers of its own, not reused ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "mudPaperIndex pl-10 pr-10");
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(4);
                paper.AddComponentParameter(5, "Spacing", 2);
                paper.AddAttribute(6, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudItem>(7);
                    stack.AddComponentParameter(8, "xs", 12);
                    // The method group becomes a RenderFragment that runs again on every render of
                    // this component, so the filter fields always show the view model's current
                    // values.
                    stack.AddAttribute(9, "ChildContent", (RenderFragment)BuildSearchArea);
                    stack.CloseComponent();

                    stack.OpenComponent<MudItem>(109);
                    stack.AddComponentParameter(110, "xs", 12);
                    stack.AddAttribute(111, "ChildContent", (RenderFragment)BuildResultsTable);
                    stack.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildSearchArea(RenderTreeBuilder header)
        {
            header.OpenComponent<MudText>(10);
            header.AddComponentParameter(11, "Class", "companySettingsTitle");
            header.AddAttribute(12, "ChildContent", (RenderFragment)(title => title.AddContent(13, localizer.Keys["Company:GlobalDirectorySearch"])));
            header.CloseComponent();

            header.OpenComponent<MudGrid>(15);
            header.AddComponentParameter(16, "Spacing", 2);
            header.AddComponentParameter(17, "Class", "mt-3");
            header.AddComponentParameter(18, "Justify", Justify.FlexStart);
            header.AddAttribute(19, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(20);
                grid.AddComponentParameter(21, "xs", 12);
                grid.AddComponentParameter(22, "sm", 5);
                grid.AddComponentParameter(23, "md", 4);
                grid.AddAttribute(24, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(25, "div");
                    item.AddAttribute(26, "class", "allLabels employeeSettingsTitleCss");
                    item.AddContent(27, localizer.Keys["Company:BrandName"]);
                    item.CloseElement();
                    item.OpenComponent<MudTextField<string>>(29);
                    // Immediate makes the field push its value on each keystroke instead of on
                    // blur. ValueChanged writes straight into SearchOrg.Name, which the next
                    // search reads. Typing alone never starts a search.
                    item.AddComponentParameter(30, "Immediate", true);
                    item.AddComponentParameter(31, "Value", CompanyPageViewModel.SearchOrg.Name);
                    item.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => CompanyPageViewModel.SearchOrg.Name = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(34);
                grid.AddComponentParameter(35, "xs", 12);
                grid.AddComponentParameter(36, "sm", 4);
                grid.AddComponentParameter(37, "md", 4);
                grid.AddAttribute(38, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(39, "div");
                    item.AddAttribute(40, "class", "allLabels employeeSettingsTitleCss");
                    item.AddContent(41, localizer.Keys["Company:VAT"]);
                    item.CloseElement();
                    item.OpenComponent<MudTextField<string>>(43);
                    item.AddComponentParameter(44, "Immediate", true);
                    item.AddComponentParameter(45, "Value", CompanyPageViewModel.SearchOrg.Vat);
                    item.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => CompanyPageViewModel.SearchOrg.Vat = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(48);
                grid.AddComponentParameter(49, "Style", "margin-top:20px;");
                grid.AddAttribute(50, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<PrimaryButtonSearch>(51);
                    // The search button is disabled while any company is selected, so a new search
                    // cannot replace the result list while a selection exists. It comes back once
                    // the selection is emptied.
                    item.AddComponentParameter(52, "IsDisabled", CompanyPageViewModel.SelectedCompanies.Any());
                    item.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, SearchOrganizations));
                    item.AddComponentParameter(54, "ButtonText", localizer.Keys["Common:Search"]);
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(56);
                grid.AddComponentParameter(57, "xs", 12);
                grid.AddComponentParameter(58, "sm", 5);
                grid.AddComponentParameter(59, "md", 4);
                grid.AddAttribute(60, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(61, "div");
                    item.AddAttribute(62, "class", "allLabels employeeSettingsTitleCss");
                    item.AddContent(63, localizer.Keys["Company:Countries"]);
                    item.CloseElement();
                    item.OpenComponent<MudSelect<VatCountryDto>>(65);
                    item.AddComponentParameter(66, "MultiSelection", true);
                    // The select shows the view model's current country selection, and changes
                    // flow back through SelectCountries below.
                    item.AddComponentParameter(67, "SelectedValues", CompanyPageViewModel.SearchOrg.SelectedCountries);
                    item.AddComponentParameter(68, "Variant", Variant.Text);
                    // Chips and the collapsed select show each country by its Name.
                    item.AddComponentParameter(69, "ToStringFunc", new System.Func<VatCountryDto, string>(e => e.Name));
                    // The select's enumerable is copied into a new List before it is handed to the
                    // view model, so SearchOrg keeps its own list rather than the component's.
                    item.AddComponentParameter(70, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<VatCountryDto>>(this, values => CompanyPageViewModel.SearchOrg.SelectCountries(new List<VatCountryDto>(values))));
                    item.AddAttribute(71, "ChildContent", (RenderFragment)(select =>
                    {
                        // Each option carries the VatCountryDto instance itself, so a selection
                        // hands back those same objects from AllCountries.
                        foreach (var country in CompanyPageViewModel.SearchOrg.AllCountries)
                        {
                            select.OpenComponent<MudSelectItem<VatCountryDto>>(72);
                            select.AddComponentParameter(73, "Value", country);
                            select.AddComponentParameter(74, "ChildContent", (RenderFragment)(option => option.AddContent(75, country.Name)));
                            select.CloseComponent();
                        }
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(77);
                grid.AddComponentParameter(78, "xs", 12);
                grid.AddComponentParameter(79, "sm", 4);
                grid.AddComponentParameter(80, "md", 4);
                grid.AddAttribute(81, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(82, "div");
                    item.AddAttribute(83, "class", "allLabels employeeSettingsTitleCss");
                    item.AddContent(84, localizer.Keys["Company:CPVCategories"]);
                    item.CloseElement();
                    item.OpenComponent<MudSelect<CustomerCPVCategoryDto>>(86);
                    item.AddComponentParameter(87, "MultiSelection", true);
                    item.AddComponentParameter(88, "SelectedValues", CompanyPageViewModel.SearchOrg.SelectedCpvCategories);
                    item.AddComponentParameter(89, "Variant", Variant.Text);
                    // Shows the first localization's Description. A category with no localizations
                    // yields null through the null-conditional and displays as blank text.
                    item.AddComponentParameter(90, "ToStringFunc", new System.Func<CustomerCPVCategoryDto, string>(e => e.CpvLocalizations.FirstOrDefault()?.Description.ToString()));
                    item.AddComponentParameter(91, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<CustomerCPVCategoryDto>>(this, values => CompanyPageViewModel.SearchOrg.SelectCpvCategories(new List<CustomerCPVCategoryDto>(values))));
                    item.AddAttribute(92, "ChildContent", (RenderFragment)(select =>
                    {
                        // Options come from SearchOrg.CpvCategories, with the same
                        // first-localization label as the display function above.
                        foreach (var cpv in CompanyPageViewModel.SearchOrg.CpvCategories)
                        {
                            select.OpenComponent<MudSelectItem<CustomerCPVCategoryDto>>(93);
                            select.AddComponentParameter(94, "Value", cpv);
                            select.AddComponentParameter(95, "ChildContent", (RenderFragment)(option => option.AddContent(96, cpv.CpvLocalizations.FirstOrDefault()?.Description.ToString())));
                            select.CloseComponent();
                        }
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(98);
                grid.AddComponentParameter(99, "xs", 12);
                grid.AddComponentParameter(100, "sm", 3);
                grid.AddComponentParameter(101, "md", 3);
                grid.AddComponentParameter(102, "Style", "padding-top:26px;");
                grid.AddAttribute(103, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<PrimaryButtonSend>(104);
                    // This is the reverse of the search button: invite is enabled only while at
                    // least one company is selected.
                    item.AddComponentParameter(105, "IsDisabled", !CompanyPageViewModel.SelectedCompanies.Any());
                    item.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create(this, Invite));
                    item.AddComponentParameter(107, "ButtonText", localizer.Keys["Company:InviteCompanies"]);
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            header.CloseComponent();
        }

        private void BuildResultsTable(RenderTreeBuilder item)
        {
            // The table renders OrganizationsToShow as given and does no server paging. Virtualize
            // draws only the rows in view, and MultiSelection adds a checkbox column.
            item.OpenComponent<MudTable<ViewOrganizationDto>>(112);
            item.AddComponentParameter(113, "id", "employeePageTable");
            item.AddComponentParameter(114, "Items", CompanyPageViewModel.OrganizationsToShow);
            item.AddComponentParameter(115, "Hover", true);
            item.AddComponentParameter(116, "SortLabel", "Sort By");
            item.AddComponentParameter(117, "Striped", true);
            item.AddComponentParameter(118, "Elevation", 0);
            item.AddComponentParameter(119, "FixedHeader", true);
            item.AddComponentParameter(120, "MultiSelection", true);
            item.AddComponentParameter(121, "Loading", _loadingCompanies);
            item.AddComponentParameter(122, "LoadingProgressColor", Color.Primary);
            item.AddComponentParameter(123, "Breakpoint", Breakpoint.None);
            item.AddComponentParameter(124, "Virtualize", true);
            // Row clicks are kept for opening a company (OnRowClick below). Selection therefore
            // happens only through the checkboxes.
            item.AddComponentParameter(125, "SelectOnRowClick", false);
            item.AddComponentParameter(126, "SelectedItems", CompanyPageViewModel.SelectedCompanies);
            // The table passes its selection set, and it is stored on the view model as is. The
            // buttons and the resend action read it from there on the next render.
            item.AddComponentParameter(127, "SelectedItemsChanged", EventCallback.Factory.Create<HashSet<ViewOrganizationDto>>(this, value => CompanyPageViewModel.SelectedCompanies = value));
            // A click on a row opens that company through the parent's OnEdit.
            item.AddComponentParameter(182, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<ViewOrganizationDto>>(this, async e => { await CompanyPageViewModel.Edit(e.Item); await OnEdit.InvokeAsync(); }));
            // Five widths add up to 100% (5, 20, 20, 45, 10). The narrow first column lines up
            // with the checkbox column that MultiSelection adds, and the other four with the
            // headers below.
            item.AddAttribute(128, "ColGroup", (RenderFragment)(cols =>
                cols.AddMarkupContent(129, "<col style=\"width:5%;\">\r\n                    <col style=\"width:20%;\">\r\n                    \r\n                    <col style=\"width:20%;\">\r\n                    <col style=\"width:45%;\">\r\n                    <col style=\"width:10%;\">")));
            item.AddAttribute(130, "HeaderContent", (RenderFragment)(head =>
            {
                head.OpenComponent<MudTh>(131);
                head.AddAttribute(132, "ChildContent", (RenderFragment)(th => th.AddContent(133, localizer.Keys["Company:BrandName"])));
                head.CloseComponent();
                head.OpenComponent<MudTh>(135);
                head.AddAttribute(136, "ChildContent", (RenderFragment)(th => th.AddContent(137, localizer.Keys["Company:VAT"])));
                head.CloseComponent();
                head.OpenComponent<MudTh>(139);
                head.AddAttribute(140, "ChildContent", (RenderFragment)(th => th.AddContent(141, localizer.Keys["Company:Description"])));
                head.CloseComponent();
                head.OpenComponent<MudTh>(143);
                head.AddAttribute(144, "ChildContent", (RenderFragment)(th => th.AddContent(145, localizer.Keys["Company:Actions"])));
                head.CloseComponent();
            }));
            // The VAT column shows the row's RegistrationNumber, and the Description column shows
            // Description.
            item.AddAttribute(146, "RowTemplate", (RenderFragment<ViewOrganizationDto>)(context => row =>
            {
                row.OpenComponent<MudTd>(147);
                row.AddAttribute(148, "ChildContent", (RenderFragment)(td => td.AddContent(149, context.Name)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(151);
                row.AddAttribute(152, "ChildContent", (RenderFragment)(td => td.AddContent(153, context.RegistrationNumber)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(155);
                row.AddAttribute(156, "ChildContent", (RenderFragment)(td => td.AddContent(157, context.Description)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(159);
                row.AddAttribute(160, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<MudItem>(161);
                    td.AddComponentParameter(162, "Class", "d-flex ");
                    td.AddAttribute(163, "ChildContent", (RenderFragment)(actions =>
                    {
                        // Only companies already invited get a resend button. Other rows leave the
                        // actions cell empty.
                        if (context.HasBeenInvited)
                        {
                            actions.OpenComponent<MudTooltip>(164);
                            actions.AddComponentParameter(165, "Placement", Placement.Top);
                            actions.AddComponentParameter(166, "Text", localizer.Keys["Company:ResendInvite"]);
                            actions.AddAttribute(167, "ChildContent", (RenderFragment)(tooltip =>
                            {
                                tooltip.OpenComponent<MudIconButton>(168);
                                tooltip.AddComponentParameter(169, "Color", Color.Primary);
                                tooltip.AddComponentParameter(170, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M2.01 21L23 12 2.01 3 2 10l15 2-15 2z\"/>");
                                // The lambda captures this row's context, so ReInvite receives the
                                // dto of the row that was clicked.
                                tooltip.AddComponentParameter(171, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ReInvite(context)));
                                // Disabled while any company is selected, because ReInvite uses
                                // that same set to pass its single row to the dialog. Resend is
                                // therefore only offered when the set is empty.
                                tooltip.AddComponentParameter(172, "Disabled", CompanyPageViewModel.SelectedCompanies.Any());
                                tooltip.CloseComponent();
                            }));
                            actions.CloseComponent();
                        }
                    }));
                    td.CloseComponent();
                }));
                row.CloseComponent();
            }));
            // Shows _emptyTableText, which is blank until a search comes back empty.
            item.AddAttribute(173, "NoRecordsContent", (RenderFragment)(empty =>
            {
                empty.OpenComponent<MudText>(174);
                empty.AddAttribute(175, "ChildContent", (RenderFragment)(text => text.AddContent(176, _emptyTableText)));
                empty.CloseComponent();
            }));
            item.AddAttribute(177, "LoadingContent", (RenderFragment)(loading =>
            {
                loading.OpenComponent<MudText>(178);
                loading.AddAttribute(179, "ChildContent", (RenderFragment)(text => text.AddContent(180, localizer.Keys["Common:Loading"])));
                loading.CloseComponent();
            }));
            // Stores the rendered MudTable instance in OrganizationTable each time the reference
            // is captured.
            item.AddComponentReferenceCapture(181, value => OrganizationTable = (MudTable<ViewOrganizationDto>)value);
            item.CloseComponent();
        }

        /// <summary>
        /// Registers this component with the localization container from the multi-language
        /// library, whose Keys lookups the fragments read at render time.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);

        }

        /// <summary>
        /// Raises the loading flag and renders once before awaiting, so the spinner appears while
        /// the view model fetches. It then sets the empty text and clears the flag in that order,
        /// so the final render shows either rows or the message.
        /// </summary>
        private async Task SearchOrganizations()
        {
            _loadingCompanies = true;
            StateHasChanged();

            await CompanyPageViewModel.SearchOrganizations();

            // Zero organizations after the search gives the localized "no matching records" text.
            // For example, three results give an empty string, so an earlier message does not
            // linger.
            _emptyTableText = !CompanyPageViewModel.OrganizationsToShow.Any() ? localizer.Keys["Company:NoMatchingRecordsFound"] : string.Empty;
            _loadingCompanies = false;
            StateHasChanged();
        }


        /// <summary>
        /// Works in two steps. First a WarningPopUpComponent confirmation; cancelling returns
        /// before anything is fetched. Then the company-invitation templates and the tenant's email
        /// languages are loaded, and EmailTemplateEditComponent is opened with the view model,
        /// whose SelectedCompanies holds the companies chosen in the table.
        /// </summary>
        private async Task Invite()
        {
            var parameters = new DialogParameters();
            parameters.Add("ContentText", localizer.Keys["Company:InviteCompaniesPrompt"]);

            var options = new DialogOptions { MaxWidth = MaxWidth.ExtraExtraLarge };
            // The confirmation dialog gets an empty title and shows only the localized prompt
            // passed as ContentText.
            var result = await DialogService.Show<WarningPopUpComponent>("", parameters, options).Result;
            if (result.Canceled)
            {
                return;
            }


            // The customer language of the culture's neutral code, e.g. "de-AT" gives "de"; null
            // when CustomerLanguages has none.
            LanguageDto language = LanguageService.CustomerLanguages.Where(cl => cl.Code == localizer.CurrentCulture.Name.Split('-')[0]).FirstOrDefault();

            // Only templates of the CompanyInvitation type are requested. The first argument is
            // passed as its default value.
            var invitationTemplate = await EmailService.GetEmailTemplatesAsync(default, emailTemplateType: (int)EmailTemplateTypeEnum.CompanyInvitation);
            string tenant = ApiOptions.xTenant;
            var allLanguages = await EmailService.GetEmailLanguages(tenant);

            parameters = new DialogParameters();
            // A null template result is replaced with an empty list, so the dialog always receives
            // a list.
            parameters.Add("SelectedEmailTemplateList", invitationTemplate ?? new List<EmailTemplateDto>());
            parameters.Add("allLanguages", allLanguages);
            parameters.Add("SendEmailToSupplier", true);
            // The value passed is the localization key itself, not its localized text.
            parameters.Add("OkButtonText", "Company:Invite");
            parameters.Add("CompanyPageViewModel", this.CompanyPageViewModel);

            // Clicking the backdrop does not close this dialog, but Escape does, so an accidental
            // click outside does not discard the email being edited.
            options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false, CloseOnEscapeKey = true };
            result = await DialogService.Show<EmailTemplateEditComponent>(localizer.Keys["Company:InviteEmail"], parameters, options).Result;
        }

        /// <summary>
        /// Resends to a single company with no confirmation step. It loads the same templates and
        /// languages as Invite, then places the company in SelectedCompanies for the lifetime of
        /// the dialog. The resend button is only enabled when the set is empty, so at entry this
        /// one company becomes the whole selection.
        /// </summary>
        private async Task ReInvite(ViewOrganizationDto companyToReInvite)
        {

            // Same lookup as Invite: "fr-BE" becomes "fr", and a missing match gives null.
            LanguageDto language = LanguageService.CustomerLanguages.Where(cl => cl.Code == localizer.CurrentCulture.Name.Split('-')[0]).FirstOrDefault();

            var invitationTemplate = await EmailService.GetEmailTemplatesAsync(default, emailTemplateType: (int)EmailTemplateTypeEnum.CompanyInvitation);
            string tenant = ApiOptions.xTenant;
            var allLanguages = await EmailService.GetEmailLanguages(tenant);

            var parameters = new DialogParameters();
            parameters.Add("SelectedEmailTemplateList", invitationTemplate ?? new List<EmailTemplateDto>());
            parameters.Add("allLanguages", allLanguages);
            parameters.Add("SendEmailToSupplier", true);
            parameters.Add("OkButtonText", "Company:ReInvite");
            parameters.Add("CompanyPageViewModel", this.CompanyPageViewModel);

            // Added only after the parameters are built; the dialog reads SelectedCompanies
            // through the view model it receives.
            CompanyPageViewModel.SelectedCompanies.Add(companyToReInvite);

            var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false, CloseOnEscapeKey = true };
            var result = await DialogService.Show<EmailTemplateEditComponent>(localizer.Keys["Company:InviteEmail"], parameters, options).Result;
            // Runs after the dialog closes, whether it was confirmed or cancelled, which leaves
            // the selection empty again. For example, a set that was empty holds one company while
            // the dialog is open and is empty once it closes.
            CompanyPageViewModel.SelectedCompanies.Remove(companyToReInvite);
        }
    }
}
