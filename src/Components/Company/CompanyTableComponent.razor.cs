/*
 * Renders an organization search page with a filter panel above a multi-select table. Everything
 * is built in C# through RenderTreeBuilder. Filter inputs write straight into
 * CompanyPageViewModel.SearchOrg, and the Search button asks the view model to run the query. The
 * table then shows OrganizationsToShow, and the rows the user ticks are written back to
 * SelectedCompanies, which the Excel export reads. FromRegistry switches to a compact variant with
 * no title, no extra filters, no actions column and no export button. Edits are passed to the
 * parent through OnEdit once the view model has handled them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.ViewModels.CompanyPageViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Organization;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Helpers;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Portal.Components.PopUp;

using VeldaBex.Portal.Components.Buttons;
using System.Linq;

namespace VeldaBex.Portal.Components.Company
{
    /// <summary>
    /// The component has no markup file: BuildRenderTree is overridden, so every element and its
    /// sequence number is written here by hand.
    /// </summary>
    public class CompanyTableComponent : MyModulesComponentBase
    {
        /// <summary>
        /// SVG path markup handed to MudIconButton as its Icon for the per-row edit button.
        /// </summary>
        private const string EditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";

        /// <summary>
        /// Assigned by the reference capture in RenderTable after the table renders; it is null
        /// before the first render.
        /// </summary>
        private MudTable<ViewOrganizationDto> OrganizationTable;
        /// <summary>
        /// Bound to the table's Loading attribute. While it is true, the table shows
        /// LoadingContent.
        /// </summary>
        private bool _loadingCompanies;

        /// <summary>
        /// Holds an English literal until OnInitializedAsync replaces it with the localized text.
        /// ToggleMoreFilters then switches it between the show and hide keys.
        /// </summary>
        string moreFiltersButtonText = "Show more filters";

        /// <summary>
        /// Shared state: the search criteria, the result list and the current selection all live
        /// here.
        /// </summary>
        [Parameter] public CompanyPageViewModel CompanyPageViewModel { get; set; }
        /// <summary>
        /// True selects the compact layout. It is read during rendering and in OnInitializedAsync.
        /// </summary>
        [Parameter] public bool FromRegistry { get; set; }

        /// <summary>
        /// Grid width on small screens for the two date pickers. OnInitializedAsync sets it to 2 or
        /// 4 out of MudGrid's 12 columns.
        /// </summary>
        int _sm { get; set; } = 4;
        /// <summary>
        /// Small-screen width for the name filter and the registry profile filter. It becomes 3 in
        /// registry mode.
        /// </summary>
        int _smFromRegistry { get; set; } = 4;
        int _smVATFromRegistry { get; set; } = 4;
        //EventCallback
        [Parameter] public EventCallback OnEdit { get; set; }
        /// <summary>
        /// This parameter is not invoked anywhere in the component's own code.
        /// </summary>
        [Parameter] public EventCallback<List<ViewOrganizationDto>> OnRegisterSuppliers { get; set; }

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private IOrganizationService OrganizationService { get; set; }
        [Inject] private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Stacks two full-width items with spacing 3: the filters first, then the table.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Spacing", 3);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudItem>(0);
                stack.AddAttribute(1, "xs", 12);
                stack.AddAttribute(2, "ChildContent", (RenderFragment)RenderFilters);
                stack.CloseComponent();

                stack.OpenComponent<MudItem>(3);
                stack.AddAttribute(4, "xs", 12);
                stack.AddAttribute(5, "ChildContent", (RenderFragment)RenderTable);
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The title row takes sequence numbers 0–3 and the grid takes 4–6. Because of that,
        /// turning the title on or off never shifts the grid's numbers.
        /// </summary>
        private void RenderFilters(RenderTreeBuilder builder)
        {
            if (!FromRegistry)
            {
                builder.OpenComponent<MudStack>(0);
                builder.AddAttribute(1, "Row", true);
                builder.AddAttribute(2, "Justify", Justify.SpaceBetween);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudText>(0);
                    row.AddAttribute(1, "Class", "companySettingsTitle");
                    row.AddAttribute(2, "ChildContent", (RenderFragment)(title => title.AddContent(0, localizer.Keys["Company:CompanySearch"])));
                    row.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // The grid's content comes from RenderFilterGrid, which runs on each render and so
            // follows the current view model state.
            builder.OpenComponent<MudGrid>(4);
            builder.AddAttribute(5, "Class", "mt-3");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderFilterGrid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each block uses its own range of sequence numbers (0–2, 10–12, 20–26, 30–32). Items that
        /// appear only on some renders therefore never take a number used by another item, which
        /// keeps Blazor's diffing stable.
        /// </summary>
        private void RenderFilterGrid(RenderTreeBuilder builder)
        {
            // The name field updates its bound value only when it commits its input. The VAT field
            // below passes immediate = true, so it updates on every keystroke.
            RenderFilterItem(builder, 0, _smFromRegistry, "Company:BrandName",
                RenderTextField(CompanyPageViewModel.SearchOrg.Name, value => CompanyPageViewModel.SearchOrg.Name = value, false));

            RenderFilterItem(builder, 1, _smVATFromRegistry, "Company:VAT",
                RenderTextField(CompanyPageViewModel.SearchOrg.Vat, value => CompanyPageViewModel.SearchOrg.Vat = value, true));

            // In registry mode the profile filter is shown straight away. In normal mode it
            // appears only among the extra filters. Example: with widths 3 + 2 + 3, the three
            // registry filters use 8 of the 12 columns, next to the Search button.
            if (FromRegistry)
            {
                RenderFilterItem(builder, 2, _smFromRegistry, "Company:CompanyProfiles", RenderCompanyProfileSelect());
            }

            // The button sits in a flex item aligned to the bottom, so it lines up with the input
            // fields below their labels.
            builder.OpenComponent<MudItem>(10);
            builder.AddAttribute(11, "Style", "display: flex; align-items: flex-end;");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<PrimaryButtonSearch>(0);
                // Search only refreshes the data through SearchOrganizations. Typing into the
                // filters does not trigger a query.
                item.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(SearchOrganizations)));
                item.AddAttribute(2, "ButtonText", localizer.Keys["Common:Search"]);
                item.CloseComponent();
            }));
            builder.CloseComponent();

            // The extra filters and their toggle button exist only outside registry mode.
            if (!FromRegistry)
            {
                // ShowMoreFilters is flipped by ToggleMoreFilters, which loads the filter option
                // lists first. This means the lists are filled before these selects render.
                if (CompanyPageViewModel.ShowMoreFilters)
                {
                    // Each multi-select gets a display function for the chosen values and a
                    // separate text function for the options. Here both use the country name.
                    RenderFilterItem(builder, 20, 4, "Company:Countries",
                        RenderMultiSelect<VatCountryDto>(
                            CompanyPageViewModel.SearchOrg.SelectedCountries,
                            "padding-top: 10px",
                            e => e.Name,
                            list => CompanyPageViewModel.SearchOrg.SelectCountries(list),
                            CompanyPageViewModel.SearchOrg.AllCountries,
                            country => country.Name,
                            false));

                    RenderFilterItem(builder, 21, 4, "Company:CustomerCategories",
                        RenderMultiSelect<CustomersCategoryDto>(
                            CompanyPageViewModel.SearchOrg.SelectedSuplierCategories,
                            "padding-top: 10px",
                            e => CompanyPageViewModel.GetLocalizedCategoryName(e, localizer),
                            list => CompanyPageViewModel.SearchOrg.SelectSuplierCategories(list),
                            CompanyPageViewModel.SearchOrg.SuplierCatergories,
                            category => CompanyPageViewModel.GetLocalizedCategoryName(category, localizer),
                            false));

                    // CPV entries show the Description of their first localization, or null when
                    // the entry has no localizations.
                    RenderFilterItem(builder, 22, 4, "Company:CPVCategories",
                        RenderMultiSelect<CustomerCPVCategoryDto>(
                            CompanyPageViewModel.SearchOrg.SelectedCpvCategories,
                            "padding-top: 10px",
                            e => e.CpvLocalizations.FirstOrDefault()?.Description.ToString(),
                            list => CompanyPageViewModel.SearchOrg.SelectCpvCategories(list),
                            CompanyPageViewModel.SearchOrg.CpvCategories,
                            cpv => cpv.CpvLocalizations.FirstOrDefault()?.Description.ToString(),
                            false));

                    // With _sm = 2, the two date pickers share a third of a row. With 4, each
                    // takes a third.
                    RenderFilterItem(builder, 23, _sm, "Company:FromCreationday",
                        RenderDatePicker(CompanyPageViewModel.SearchOrg.FromDateCreated, value => CompanyPageViewModel.SearchOrg.FromDateCreated = value));

                    RenderFilterItem(builder, 24, _sm, "Company:ToCreationDay",
                        RenderDatePicker(CompanyPageViewModel.SearchOrg.ToDateCreated, value => CompanyPageViewModel.SearchOrg.ToDateCreated = value));

                    // The category-group select is added only when showRegistry is true. It is the
                    // only extra filter here that gets a Clearable button besides the profile
                    // select.
                    if (showRegistry)
                    {
                        RenderFilterItem(builder, 25, 4, "Registry:CategoryGroups",
                            RenderMultiSelect<SupplierRegistryLocalizationDto>(
                                CompanyPageViewModel.SearchOrg.SelectedSupplierRegistryLocalizations,
                                "padding-top: 0px",
                                e => e.Title?.ToString(),
                                list => CompanyPageViewModel.SearchOrg.SelectSupplierRegistryLocalization(list),
                                CompanyPageViewModel.SearchOrg.SupplierRegistryLocalizations,
                                r => r.Title,
                                true));
                    }

                    // Uses the same helper as the registry branch, at a different sequence number
                    // (26 instead of 2).
                    RenderFilterItem(builder, 26, 4, "Company:CompanyProfiles", RenderCompanyProfileSelect());
                }

                // Full-width row holding the toggle button. Its label is moreFiltersButtonText, so
                // it reads show or hide depending on the current state.
                builder.OpenComponent<MudItem>(30);
                builder.AddAttribute(31, "xs", 12);
                builder.AddAttribute(32, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudButton>(0);
                    item.AddAttribute(1, "Color", Color.Primary);
                    item.AddAttribute(2, "Variant", Variant.Text);
                    // The MouseEventArgs overload is built from a parameterless delegate, so the
                    // click arguments are discarded.
                    item.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(ToggleMoreFilters)));
                    item.AddAttribute(4, "DropShadow", false);
                    item.AddAttribute(5, "Style", "text-transform:none");
                    item.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, moreFiltersButtonText)));
                    item.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Wraps one labelled input in a MudItem with xs 12 and the given sm width. OpenRegion
        /// gives the inner numbers 0–3 their own scope, so the helper can be called with any outer
        /// sequence number without colliding with other calls.
        /// </summary>
        private void RenderFilterItem(RenderTreeBuilder builder, int sequence, int sm, string labelKey, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", sm);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(0, "div");
                item.AddAttribute(1, "class", "allLabels employeeSettingsTitleCss");
                item.AddContent(2, localizer.Keys[labelKey]);
                item.CloseElement();
                item.AddContent(3, content);
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns a fragment that captures value at the moment it is called. Because
        /// RenderFilterGrid rebuilds the fragment on every render, the field always receives the
        /// current SearchOrg value.
        /// </summary>
        private RenderFragment RenderTextField(string value, Action<string> onChanged, bool immediate) => builder =>
        {
            builder.OpenComponent<MudTextField<string>>(0);
            // Immediate is added only when requested. The fixed sequence number 1 stays valid
            // whether or not it is present.
            if (immediate)
            {
                builder.AddAttribute(1, "Immediate", true);
            }
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, onChanged));
            builder.CloseComponent();
        };

        /// <summary>
        /// The two-way date binding goes through the DateChanged callback. The callback runs
        /// onChanged, which writes into SearchOrg; creating it against this component then
        /// re-renders the component.
        /// </summary>
        private RenderFragment RenderDatePicker(DateTime? date, Action<DateTime?> onChanged) => builder =>
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddAttribute(1, "Date", date);
            builder.AddAttribute(2, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, onChanged));
            builder.CloseComponent();
        };

        /// <summary>
        /// Used by both layouts. The profile list is loaded by GetCompanyProfileLocalization in
        /// registry mode and, in normal mode, by GetFilterData through ToggleMoreFilters.
        /// </summary>
        private RenderFragment RenderCompanyProfileSelect()
        {
            return RenderMultiSelect<CompanyProfileLocalizationDto>(
                CompanyPageViewModel.SearchOrg.SelectedCompanyProfiles,
                "padding-top: 0px",
                e => e.CompanyProfileText?.ToString(),
                list => CompanyPageViewModel.SearchOrg.SelectCompanyProfiles(list),
                CompanyPageViewModel.SearchOrg.CompanyProfileLocalizations,
                r => r.CompanyProfileText,
                true);
        }

        /// <summary>
        /// A generic multi-select used by every list filter. items is enumerated on each render to
        /// build one MudSelectItem per entry, so an empty sequence gives a select with no options.
        /// </summary>
        private RenderFragment RenderMultiSelect<T>(IEnumerable<T> selectedValues, string style, Func<T, string> toStringFunc,
            Action<List<T>> onSelected, IEnumerable<T> items, Func<T, string> itemText, bool clearable) => builder =>
        {
            builder.OpenComponent<MudSelect<T>>(0);
            builder.AddAttribute(1, "MultiSelection", true);
            builder.AddAttribute(2, "SelectedValues", selectedValues);
            builder.AddAttribute(3, "Style", style);
            builder.AddAttribute(4, "Variant", Variant.Text);
            builder.AddAttribute(5, "ToStringFunc", toStringFunc);
            // The values from MudSelect are copied into a new List<T> before onSelected is called,
            // so the view model never holds the component's own collection.
            builder.AddAttribute(6, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<T>>(this, values => onSelected(new List<T>(values))));
            if (clearable)
            {
                builder.AddAttribute(7, "Clearable", true);
            }
            // Options are built inside ChildContent. itemText chooses the visible text, while
            // toStringFunc formats the selected values in the input.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(options =>
            {
                foreach (var item in items)
                {
                    options.OpenComponent<MudSelectItem<T>>(0);
                    options.AddAttribute(1, "Value", item);
                    options.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, itemText(item))));
                    options.CloseComponent();
                }
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// The table reads the current OrganizationsToShow on each render. A new result list is
        /// therefore shown once SearchOrganizations calls StateHasChanged.
        /// </summary>
        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<ViewOrganizationDto>>(0);
            builder.AddAttribute(1, "id", "employeePageTable");
            builder.AddAttribute(2, "Items", CompanyPageViewModel.OrganizationsToShow);
            builder.AddAttribute(3, "Hover", true);
            builder.AddAttribute(4, "SortLabel", "Sort By");
            builder.AddAttribute(5, "Striped", true);
            builder.AddAttribute(6, "Elevation", 0);
            // The compact registry table is 340px tall and the normal one 445px. FixedHeader keeps
            // the column headers visible while the body scrolls.
            builder.AddAttribute(7, "Height", FromRegistry ? "340px" : "445px");
            builder.AddAttribute(8, "FixedHeader", true);
            builder.AddAttribute(9, "MultiSelection", true);
            // Virtualize renders only the rows in view, which keeps large result sets cheap to
            // draw.
            builder.AddAttribute(10, "Loading", _loadingCompanies);
            builder.AddAttribute(11, "LoadingProgressColor", Color.Primary);
            builder.AddAttribute(12, "Breakpoint", Breakpoint.None);
            builder.AddAttribute(13, "Virtualize", true);
            builder.AddAttribute(14, "Dense", false);
            // Two-way selection: ticking rows replaces SelectedCompanies with the table's HashSet,
            // and ExportToExcel and the parent read from it.
            builder.AddAttribute(15, "SelectedItems", CompanyPageViewModel.SelectedCompanies);
            builder.AddAttribute(16, "SelectedItemsChanged", EventCallback.Factory.Create<HashSet<ViewOrganizationDto>>(this, selected =>
            {
                CompanyPageViewModel.SelectedCompanies = selected;
            }));
            // The widths in the column group sum to 85%, or 95% with the actions column. They must
            // match the header and row cells, which likewise drop the last column in registry
            // mode.
            builder.AddAttribute(17, "ColGroup", (RenderFragment)(cols =>
            {
                cols.AddMarkupContent(0, "<col style=\"width:5%;\"><col style=\"width:25%;\"><col style=\"width:25%;\"><col style=\"width:30%;\">");
                if (!FromRegistry)
                {
                    cols.AddMarkupContent(1, "<col style=\"width:10%;\">");
                }
            }));
            builder.AddAttribute(18, "HeaderContent", (RenderFragment)(header =>
            {
                RenderHeaderCell(header, 0, "Company:BrandName");
                RenderHeaderCell(header, 1, "Company:VAT");
                RenderHeaderCell(header, 2, "Company:SupplierTag");
                if (!FromRegistry)
                {
                    RenderHeaderCell(header, 3, "Company:Actions");
                }
            }));
            // The row template receives each organization and builds its cells. The actions cell
            // is added only outside registry mode, in step with the header.
            builder.AddAttribute(19, "RowTemplate", (RenderFragment<ViewOrganizationDto>)(organization => row =>
            {
                row.OpenComponent<MudTd>(0);
                row.AddAttribute(1, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, organization.Name)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(2);
                row.AddAttribute(3, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, organization.RegistrationNumber)));
                row.CloseComponent();

                // Computed once per row render, outside the cell lambda, so the category lookup is
                // not repeated inside the chip loop.
                var categoryNames = GetCategoryNames(organization);
                row.OpenComponent<MudTd>(4);
                row.AddAttribute(5, "ChildContent", (RenderFragment)(cell =>
                {
                    foreach (var name in categoryNames)
                    {
                        cell.OpenComponent<MudChip<string>>(0);
                        cell.AddAttribute(1, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, name)));
                        cell.CloseComponent();
                    }
                }));
                row.CloseComponent();

                // The edit button's closure captures this row's organization, so each button edits
                // its own row.
                if (!FromRegistry)
                {
                    row.OpenComponent<MudTd>(6);
                    row.AddAttribute(7, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<MudItem>(0);
                        cell.AddAttribute(1, "Class", "d-flex ");
                        cell.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudIconButton>(0);
                            item.AddAttribute(1, "Color", Color.Primary);
                            item.AddAttribute(2, "Icon", EditIcon);
                            item.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(organization)));
                            item.CloseComponent();
                        }));
                        cell.CloseComponent();
                    }));
                    row.CloseComponent();
                }
            }));
            builder.AddAttribute(20, "NoRecordsContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(0);
                content.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, localizer.Keys["Company:NoMatchingRecordsFound"])));
                content.CloseComponent();
            }));
            builder.AddAttribute(21, "LoadingContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(0);
                content.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, localizer.Keys["Common:Loading"])));
                content.CloseComponent();
            }));
            // Stores the rendered MudTable instance in OrganizationTable once rendering finishes.
            builder.AddComponentReferenceCapture(22, table => OrganizationTable = (MudTable<ViewOrganizationDto>)table);
            builder.CloseComponent();

            // The export button sits below the table and exports whatever rows are currently
            // selected.
            if (!FromRegistry)
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "mt-2");
                builder.OpenComponent<PrimaryButton>(25);
                builder.AddAttribute(26, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ExportToExcel)));
                builder.AddAttribute(27, "ButtonText", localizer.Keys["Company:ExportCompanies"]);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Same region pattern as RenderFilterItem: every header cell uses inner numbers 0–2 inside
        /// its own region.
        /// </summary>
        private void RenderHeaderCell(RenderTreeBuilder builder, int sequence, string labelKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTh>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, localizer.Keys[labelKey])));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Turns the organization's category codes into localized names, one name for each code.
        /// The input order is kept and duplicate codes give duplicate names.
        /// </summary>
        private List<string> GetCategoryNames(ViewOrganizationDto organization)
        {
            var categoryNames = new List<string>();
            foreach (var code in organization.CustomerCategoriesPartyCodes)
            {
                // Matches by comparing CustomerCategoryCode.ToString() with the code string. If no
                // category matches, an empty CustomersCategoryDto is used, so the row still gets a
                // chip for that code, with whatever GetLocalizedCategoryName returns for an empty
                // category.
                var category = CompanyPageViewModel.SearchOrg.SuplierCatergories
                    .Where(sc => sc.CustomerCategoryCode.ToString() == code)
                    .FirstOrDefault() ?? new CustomersCategoryDto();
                categoryNames.Add(CompanyPageViewModel.GetLocalizedCategoryName(category, localizer));
            }
            return categoryNames;
        }

        /// <summary>
        /// Runs before the first render, so the widths set here are already in place when the grid
        /// is first drawn.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Example: when ShowRegistry() is true, each date picker gets sm = 2, which leaves
            // room on the same row for the category-group filter.
            _sm = ShowRegistry() ? 2 : 4;
            // In registry mode the profile filter shows at once, so its options are loaded here
            // instead of through ToggleMoreFilters.
            if (FromRegistry)
            {
                _smFromRegistry = 3;
                _smVATFromRegistry = 2;
                await CompanyPageViewModel.GetCompanyProfileLocalization();
            }
            // Registers the component with the localization service so a language change can
            // re-render it.
            localizer.InitLocalizedComponent(this);
            // Replaces the English literal with the localized show text before the first render.
            moreFiltersButtonText = localizer.Keys["Common:ShowMoreFilters"];

            // The base initialization runs after the local setup. StateHasChanged then asks for a
            // render with the awaited data.
            await base.OnInitializedAsync();
            StateHasChanged();
        }

        /// <summary>
        /// The view model handles the edit first; only then is the parent notified through OnEdit.
        /// The parent therefore sees the state the view model has already prepared.
        /// </summary>
        private async Task Edit(ViewOrganizationDto selectedOrg)
        {
            await CompanyPageViewModel.Edit(selectedOrg);
            await OnEdit.InvokeAsync();
            StateHasChanged();
        }

        /// <summary>
        /// Exports the selected organizations by Id. With nothing selected, the request carries an
        /// empty Organizations list.
        /// </summary>
        private async Task ExportToExcel()
        {
            var exportReq = new ExportOrganizationsDtoCriteria();
            exportReq.Organizations = new List<int>();
            // Reads SelectedCompanies, which the table's SelectedItemsChanged callback keeps
            // current.
            exportReq.Organizations.AddRange(CompanyPageViewModel.SelectedCompanies.Select(o => o.Id));
            var responseExcel = await OrganizationService.ExportOrganizationsAsync(exportReq);
            // No download starts when the service returns null.
            if (responseExcel is not null)
            {
                var fileName = $"Organizations.xlsx";
                // Wraps the returned stream so it can go to the browser through JS interop. The
                // using statement disposes the reference after the download call has been awaited.
                using var streamRef = new DotNetStreamReference(stream: responseExcel);
                await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
            }
            StateHasChanged();
        }

        /// <summary>
        /// Public so a parent holding a reference to this component can force a re-render after
        /// changing the shared view model.
        /// </summary>
        public void Refresh()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Sets the loading flag and renders, so the table shows LoadingContent while the view
        /// model searches. The flag is then cleared and the component renders again. An exception
        /// from the search propagates before the flag is cleared.
        /// </summary>
        private async Task SearchOrganizations()
        {
            _loadingCompanies = true;
            StateHasChanged();
            await CompanyPageViewModel.SearchOrganizations();
            _loadingCompanies = false;
            StateHasChanged();
        }
        /// <summary>
        /// Shows a confirmation dialog before deleting. It returns as soon as the dialog is
        /// canceled.
        /// </summary>
        private async Task Delete(ViewOrganizationDto selectedOrg)
        {
            var parameters = new DialogParameters();
            parameters.Add("ContentText", localizer.Keys["Company:DeleteCompanyWarning"]);
            var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall };
            var dialog = DialogService.Show<DeletePopUpComponent>(localizer.Keys["Company:CompanyDeletion"], parameters, options);
            var result = await dialog.Result;
            if (result.Canceled)
            {
                return;
            }
            // Navigates to /company only when the view model reports a successful delete. On
            // failure it just re-renders.
            if (await CompanyPageViewModel.Delete(selectedOrg))
            {
                NavigationManager.NavigateTo("/company", false, false);
            }
            StateHasChanged();
        }

        /// <summary>
        /// Copies showRegistry into the view model before loading, so GetFilterData can see it. The
        /// filter data is fetched on every click, hiding included, before the visibility flag is
        /// flipped.
        /// </summary>
        private async Task ToggleMoreFilters()
        {
            CompanyPageViewModel.ShowRegistry = showRegistry;
            await CompanyPageViewModel.GetFilterData();
            // The button text is chosen after the flip, so it always describes the next action:
            // hide when the filters are open, show when they are closed.
            CompanyPageViewModel.ShowMoreFilters = !CompanyPageViewModel.ShowMoreFilters;
            if (CompanyPageViewModel.ShowMoreFilters)
            {
                moreFiltersButtonText = localizer.Keys["Common:ShowLessFilters"];
            }
            else
            {
                moreFiltersButtonText = localizer.Keys["Common:ShowMoreFilters"];
            }
            StateHasChanged();
        }

        /// <summary>
        /// Flips SerchInGlobalDirectory on each call and ignores the value of c.
        /// </summary>
        private void ChangeCheck(bool c)
        {
            CompanyPageViewModel.SearchOrg.SerchInGlobalDirectory = !CompanyPageViewModel.SearchOrg.SerchInGlobalDirectory;
        }
    }
}
