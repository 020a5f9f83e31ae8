/*
 * Shows a company search inside a dialog and adds the selected companies to a supplier registry
 * held by the caller's page view model. OnInitializedAsync builds and loads the company view model
 * for Identifier in the current culture. Refresh re-runs the search and redraws the table.
 * RegisterSuppliers passes the selection to the registry view model and closes the dialog. The
 * loading flag is raised around each async step and cleared before re-rendering.
 */
using Application.ViewModels.CompanyPageViewModel;
using Application.ViewModels.SupplierRegistries;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.Company;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Category;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Scoring;
using SDK.Interfaces.Settings;
using SDK.Interfaces.SupplierRegistries;

namespace VeldaBex.Portal.Components.PopUp;

public partial class AddSuppliersToRegistriesComponent : ComponentBase
{
    #region Cascanding

    [CascadingParameter(Name = "User")]
    protected UserDto User { get; set; }

    /// <summary>
    /// Cascaded by the MudBlazor dialog host; RegisterSuppliers uses it to close this dialog.
    /// </summary>
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    #endregion

    #region Parameters

    [Parameter]
    public string Identifier { get; set; }

    /// <summary>
    /// Supplied by the caller and changed in place: init clears its registration dates, and
    /// RegisterSuppliers writes through it.
    /// </summary>
    [Parameter]
    public SupplierRegistryPageViewModel SupplierRegistryPageViewModel { get; set; }
    #endregion

    #region Properties

    private bool IsFromGlobalDirectory { get; set; }


    /// <summary>
    /// Starts true so the first render, before initialization finishes, shows the loading state.
    /// </summary>
    private bool loading = true;


    private CompanyTableComponent companiesTable { get; set; }
    #endregion

    #region Injects

    [Inject]
    private ICompanyProfilesService ProfileService { get; set; }

    [Inject]
    private ISupplierRegistriesService SupplierRegistryService { get; set; }

    [Inject]
    private ICpvService CpvService { get; set; }

    [Inject]
    private ISupplierCategoriesService SupplierCategoriesService { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject]
    private IScoringCategoryService ScoringCategoryService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    [Inject]
    private IAttachmentService AttachmentService { get; set; }

    [Inject]
    private ISettingsService SettingsService { get; set; }

    [Inject]
    private IOrganizationService OrganizationService { get; set; }
    #endregion


    #region Life Cycle
    protected override async Task OnInitializedAsync()
    {
        loading = true;
        localizer.InitLocalizedComponent(this);
        // A new view model is built for each component instance from the injected services, so
        // state is not shared between dialogs.
        _companyPageViewModel = new CompanyPageViewModel(OrganizationService, SettingsService, CpvService, AttachmentService, ScoringCategoryService, Configuration, SupplierCategoriesService, SupplierRegistryService, ProfileService, false);
        await _companyPageViewModel.InitializeModel(Identifier, localizer.CurrentCulture.Name);
        // The dates are reset only when a registry is already selected; otherwise they are left as
        // they are.
        if (SupplierRegistryPageViewModel != null && SupplierRegistryPageViewModel.SelectedSupplierRegistry != null)
        {
            SupplierRegistryPageViewModel.RegistrationStarted = null;
            SupplierRegistryPageViewModel.RegistrationDueDate = null;
        }
        loading = false;
        StateHasChanged();
    }
    #endregion


    private CompanyPageViewModel _companyPageViewModel;

    public async Task Refresh()
    {
        loading = true;
        await _companyPageViewModel.SearchOrganizations();
        // companiesTable is bound by a component reference, so this needs the table to have
        // rendered at least once.
        companiesTable.Refresh();
        loading = false;
        StateHasChanged();
    }


    private async Task RegisterSuppliers()
    {
        // With an empty selection the registry call is skipped, but the dialog still closes.
        if (_companyPageViewModel.SelectedCompanies.Count() > 0)
        {
            await SupplierRegistryPageViewModel.RegisterSuppliers(_companyPageViewModel.SelectedCompanies.ToList());
        }
        MudDialog.Close();
        StateHasChanged();
    }



}
