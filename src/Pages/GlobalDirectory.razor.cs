/*
 * Backs an authorized page at /globalDirectory that shows organization data through a
 * CompanyPageViewModel in global-directory mode. On initialization it builds the view model from
 * the injected services, loads it for the Identifier parameter and the current culture, then loads
 * filter data. Only then does it clear the loading flag and re-render. When a panel changes, the
 * selected category and attachment are reset. Edit opens the company page of the selected
 * organization.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.CompanyPageViewModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Category;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Scoring;

namespace VeldaBex.Portal.Pages;

[Authorize]
[Route("/globalDirectory")]
[Layout(typeof(VeldaBex.Portal.Shared.MainLayout))]
public partial class GlobalDirectory
{
    private CompanyPageViewModel? _companyPageViewModel;
    /// <summary>
    /// Starts true so the markup can show a loading state until both awaited loads in
    /// OnInitializedAsync finish.
    /// </summary>
    private bool loading = true;

    [Inject] SDK.Interfaces.Settings.ISettingsService SettingsService { get; set; }
    [Inject] SDK.Interfaces.Organization.IOrganizationService OrganizationService { get; set; }
    [Inject] ILanguageContainerService localizer { get; set; }
    [Inject] IAttachmentService AttachmentService { get; set; }
    [Inject] IScoringCategoryService ScoringCategoryService { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] MudBlazor.IDialogService DialogService { get; set; }
    [Inject] ICpvService CpvService { get; set; }
    [Inject] IConfiguration Configuration { get; set; }
    [Inject] ISupplierCategoriesService SupplierCategoriesService { get; set; }

    [CascadingParameter(Name = "User")]
    protected VeldaBex.PortalService.Dtos.UserDto? User { get; set; }

    [Parameter]
    public string? Identifier { get; set; }

    private bool IsFromGlobalDirectory { get; set; } = false;

    protected override async Task OnInitializedAsync()
    {
        localizer.InitLocalizedComponent(this);
        // The isFromGlobalDirectory: true argument puts the view model into global-directory mode.
        _companyPageViewModel = new(OrganizationService, SettingsService,
        CpvService, AttachmentService,
        ScoringCategoryService, Configuration, SupplierCategoriesService, null, null, isFromGlobalDirectory: true);
        await _companyPageViewModel.InitializeModel(Identifier!, localizer.CurrentCulture.Name);
        // Runs strictly after InitializeModel, because each call is awaited in turn.
        await _companyPageViewModel!.GetFilterData();
        loading = false;

        StateHasChanged();
    }

    private void PanelChanged()
    {
        // Clears both selections so that nothing chosen under the previous panel carries over to
        // the new one.
        _companyPageViewModel!.SelectedCategoryCode = string.Empty;
        _companyPageViewModel.SelectedAttachementOrganizationDto = null;


        StateHasChanged();
    }

    private void Edit()
    {
        // Does nothing when there is no view model or no selected organization.
        if (_companyPageViewModel is not null && _companyPageViewModel.SelectedOrganization is not null)
        {
            IsFromGlobalDirectory = _companyPageViewModel.SelectedOrganization.IsFromGlobalDirectory;

            // The arguments false, false give client-side navigation without a forced reload, and
            // the new URL is added to history instead of replacing the current entry.
            NavigationManager.NavigateTo($"/company/{_companyPageViewModel.SelectedOrganization.Identifier}", false, false);
        }
    }

    /// <summary>
    /// Public so that other components can make this page re-render.
    /// </summary>
    public void Refresh()
    {
        StateHasChanged();
    }
}
