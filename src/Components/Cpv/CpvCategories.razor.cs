/*
 * Shows an organization's selected CPV categories as a table, with a button that opens an editing
 * dialog and a remove action on each row. FromRegistration picks one of two modes. Outside
 * registration, the list is loaded and changed through a view model built on ICpvService, keyed by
 * SelectedOrganizationId and the language prefix of the current culture. During registration, the
 * list lives in RegistrationViewModel.SelectedCpvList and is edited only in memory. After each
 * change, the view model's SelectedCpvCategories is refreshed from the source for the current mode
 * and the component re-renders; the table is drawn only after loading has finished.
 */
using Application.ViewModels.CpvNewViewModel;
using Application.ViewModels.RegistrationViewModel;
using AutoMapper;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using SDK.Interfaces.Cpv;

namespace VeldaBex.Portal.Components.Cpv;

[Layout(typeof(MainLayout))]
public class CpvCategoriesComponent : ComponentBase
{
    /// <summary>
    /// SVG path markup handed to MudBlazor as the icon of the row menu button; RemoveIcon below is
    /// used the same way for the remove entry.
    /// </summary>
    private const string MenuIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

    private const string RemoveIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>";

    /// <summary>
    /// Starts true so that a render happening before OnInitializedAsync completes shows only the
    /// spinner and never reads _cpvNewViewModel, which is still null at that point.
    /// </summary>
    private bool loading = true;
    [Parameter] public int SelectedOrganizationId { get; set; }
    [Parameter] public RegistrationViewModel RegistrationViewModel { get; set; }
    [Parameter] public bool FromRegistration { get; set; }
    [Inject] private AKSoftware.Localization.MultiLanguages.ILanguageContainerService localizer { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private IMapper Mapper { get; set; }
    [Inject] private ICpvService CpvService { get; set; }
    /// <summary>
    /// Created in OnInitializedAsync and null before it, which is why BuildRenderTree returns early
    /// while loading is true.
    /// </summary>
    private CpvNewViewModel _cpvNewViewModel { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (loading)
        {
            builder.OpenComponent<LoadingSpinner.LoadingSpinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudPaper>(1);
        builder.AddComponentParameter(2, "Class", "mudPaperIndex ");
        builder.AddComponentParameter(3, "Elevation", 0);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudItem>(5);
            paper.AddComponentParameter(6, "Style", "max-width:fit-content;");
            paper.AddAttribute(7, "ChildContent", (RenderFragment)(buttonItem =>
            {
                buttonItem.OpenComponent<Buttons.PrimaryButton>(8);
                // The button only opens the editing dialog; nothing in this table changes until
                // that dialog closes and OpenCpvPopUp refreshes the list.
                buttonItem.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, OpenCpvPopUp));
                buttonItem.AddComponentParameter(10, "ButtonText", localizer.Keys["Common:Cpvcategoriesediting"]);
                buttonItem.CloseComponent();
            }));
            paper.CloseComponent();

            // When there is no selection list, no table is drawn at all. In registration mode this
            // follows a null RegistrationViewModel.SelectedCpvList.
            if (_cpvNewViewModel.SelectedCpvCategories != null)
            {
                paper.OpenComponent<MudItem>(11);
                paper.AddComponentParameter(12, "xs", 12);
                paper.AddComponentParameter(13, "Class", "mt-4");
                paper.AddAttribute(14, "ChildContent", (RenderFragment)(tableItem =>
                {
                    tableItem.OpenComponent<MudTable<CustomerCPVCategoryDto>>(15);
                    tableItem.AddComponentParameter(16, "id", "employeePageTable");
                    tableItem.AddComponentParameter(17, "Items", _cpvNewViewModel.SelectedCpvCategories);
                    tableItem.AddComponentParameter(18, "Hover", true);
                    tableItem.AddComponentParameter(19, "SortLabel", "Sort By");
                    tableItem.AddComponentParameter(20, "Striped", true);
                    tableItem.AddComponentParameter(21, "Elevation", 0);
                    tableItem.AddComponentParameter(22, "FixedHeader", true);
                    tableItem.AddComponentParameter(23, "Breakpoint", Breakpoint.None);
                    tableItem.AddAttribute(24, "ColGroup", (RenderFragment)(colGroup =>
                    {
                        // The widths 15%, 80% and 5% add up to 100% and line up, in order, with
                        // the code, description and action columns declared in the header below.
                        colGroup.AddMarkupContent(25,
                            "<col style=\"width:15%;\"><col style=\"width:80%;\"><col style=\"width:5%;\">");
                    }));
                    tableItem.AddAttribute(26, "HeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudTh>(27);
                        header.AddAttribute(28, "ChildContent", (RenderFragment)(cell =>
                            cell.AddContent(29, localizer.Keys["CPVCategories:CPVCategory"])));
                        header.CloseComponent();

                        header.OpenComponent<MudTh>(31);
                        header.AddAttribute(32, "ChildContent", (RenderFragment)(cell =>
                            cell.AddContent(33, localizer.Keys["CPVCategories:Description"])));
                        header.CloseComponent();

                        header.OpenComponent<MudTh>(35);
                        header.AddAttribute(36, "ChildContent", (RenderFragment)(cell =>
                            cell.AddContent(37, localizer.Keys["CPVCategories:Action"])));
                        header.CloseComponent();
                    }));
                    tableItem.AddAttribute(38, "RowTemplate", (RenderFragment<CustomerCPVCategoryDto>)(context => row =>
                    {
                        row.OpenComponent<MudTd>(39);
                        row.AddAttribute(40, "ChildContent", (RenderFragment)(cell =>
                        {
                            // Sequence numbers are fixed literals per source position, as Blazor's
                            // diffing expects, so each cell's markup keeps its own numbers whether
                            // or not its content is rendered.
                            if (context.CpvCode != null)
                            {
                                cell.OpenElement(41, "div");
                                cell.AddContent(42, context.CpvCode);
                                cell.CloseElement();
                            }
                        }));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(44);
                        row.AddAttribute(45, "ChildContent", (RenderFragment)(cell =>
                        {
                            // The text comes from the first entry of CpvLocalizations as returned.
                            // This row does no language filtering of its own, and a row without
                            // localizations leaves the description cell empty.
                            if (context.CpvLocalizations.Any())
                            {
                                cell.OpenElement(46, "div");
                                cell.AddContent(47, context.CpvLocalizations.FirstOrDefault()?.Description);
                                cell.CloseElement();
                            }
                        }));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(49);
                        row.AddAttribute(50, "ChildContent", (RenderFragment)(cell =>
                        {
                            cell.OpenComponent<MudItem>(51);
                            cell.AddComponentParameter(52, "Class", "d-flex ");
                            cell.AddAttribute(53, "ChildContent", (RenderFragment)(menuItem =>
                            {
                                menuItem.OpenComponent<MudMenu>(54);
                                menuItem.AddComponentParameter(55, "Style", "display: block");
                                menuItem.AddComponentParameter(56, "Size", Size.Small);
                                menuItem.AddComponentParameter(57, "Icon", MenuIcon);
                                menuItem.AddAttribute(58, "ChildContent", (RenderFragment)(menu =>
                                {
                                    menu.OpenComponent<MudMenuItem>(59);
                                    menu.AddComponentParameter(60, "Icon", RemoveIcon);
                                    menu.AddComponentParameter(61, "IconSize", Size.Small);
                                    menu.AddComponentParameter(62, "IconColor", Color.Error);
                                    // The lambda captures this row's DTO, so Remove acts on the
                                    // item of the row whose menu was clicked.
                                    menu.AddComponentParameter(63, "OnClick",
                                        EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveCpv(context)));
                                    menu.AddAttribute(64, "ChildContent", (RenderFragment)(text =>
                                        text.AddContent(65, localizer.Keys["Common:Remove"])));
                                    menu.CloseComponent();
                                }));
                                menuItem.CloseComponent();
                            }));
                            cell.CloseComponent();
                        }));
                        row.CloseComponent();
                    }));
                    tableItem.CloseComponent();
                }));
                paper.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The localizer is registered first because its culture is needed for the language argument.
    /// For example, a culture name "el-GR" split on "-" yields "el", while a name without a hyphen
    /// such as "en" is passed unchanged.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        localizer.InitLocalizedComponent(this);
        _cpvNewViewModel = new CpvNewViewModel(CpvService, Mapper);
        if (!FromRegistration)
        {
            await _cpvNewViewModel.InitializeCpvPage(SelectedOrganizationId, localizer.CurrentCulture.Name
                .Split("-")[0]);
        }
        else
        {
            // In registration mode the view model is pointed at the registration list itself
            // rather than loading from the service. Any in-place change to that list is therefore
            // seen by both for as long as the reference stays the same.
            _cpvNewViewModel.SelectedCpvCategories = RegistrationViewModel.SelectedCpvList;
        }

        loading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Outside registration, the category is removed through the service by its CategoryCpvcode and
    /// the whole list is reloaded, so the table shows the service's state. In registration, the
    /// first element equal to the row's DTO is removed from the registration list, and the view
    /// model is pointed at that list again.
    /// </summary>
    private async Task RemoveCpv(CustomerCPVCategoryDto toRemove)
    {
        if (!FromRegistration)
        {
            await _cpvNewViewModel.RevomeCpv(toRemove.CategoryCpvcode, SelectedOrganizationId);
            await _cpvNewViewModel.InitializeCpvPage(SelectedOrganizationId, localizer.CurrentCulture.Name
                .Split("-")[0]);
        }
        else
        {
            RegistrationViewModel.SelectedCpvList.Remove(toRemove);
            _cpvNewViewModel.SelectedCpvCategories = RegistrationViewModel.SelectedCpvList;
        }

        StateHasChanged();
    }

    private async Task OpenCpvPopUp()
    {
        // BackdropClick = false keeps a click on the backdrop from dismissing the dialog, so a
        // stray click cannot cancel an edit.
        var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false };
        var parameters = new DialogParameters();
        parameters.Add("SelectedCpvCategories", _cpvNewViewModel.SelectedCpvCategories);
        parameters.Add("SelectedOrganizationId", SelectedOrganizationId);
        // FromRegistration is added only when true; otherwise the dialog keeps its own default for
        // that parameter.
        if (FromRegistration)
        {
            parameters.Add("FromRegistration", true);
        }

        var dialog = DialogService
            .Show<EditCpvComponent>(localizer.Keys["Common:PleaseChooseCpv"], parameters, options);
        var result = await dialog.Result;

        // A cancelled dialog returns early, leaving both the registration list and the displayed
        // list untouched.
        if (result != null && result.Canceled)
            return;
        if (FromRegistration)
        {
            // In registration mode, the dialog's result data becomes the new full list and
            // replaces the registration view model's list reference. The dialog must therefore
            // return a List<CustomerCPVCategoryDto>, or this cast throws.
            RegistrationViewModel.SelectedCpvList = (List<CustomerCPVCategoryDto>)result.Data;
        }

        if (!FromRegistration)
        {
            // Outside registration, the dialog's data is not read here; the list is reloaded so
            // the table shows what the service now holds.
            await _cpvNewViewModel.InitializeCpvPage(SelectedOrganizationId, localizer.CurrentCulture.Name
                .Split("-")[0]);
        }
        else
        {
            _cpvNewViewModel.SelectedCpvCategories = RegistrationViewModel.SelectedCpvList;
        }

        StateHasChanged();
    }
}
