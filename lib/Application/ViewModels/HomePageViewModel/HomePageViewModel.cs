/*
 * Feeds the dashboard. InitializeModel loads the user's applications from billing.
 * InitializeAdminComponent loads the supplier and user counts, both in total and for the last 30
 * days. InitializeSupplierComponent loads the current user's organisation requirements and the
 * public news. The page calls whichever of these its view needs.
 */
using Application.Interfaces.Helpers;
using Application.Services.Common;
using Billing.API.DTOs.Models;
using Microsoft.AspNetCore.Components.Authorization;
using SDK.Interfaces.Billing;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Language;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.HomePageViewModel;

/// <summary>The dashboard: the user's applications, the staff counts and the supplier's tasks.</summary>
public class HomePageViewModel
{
    private readonly IOrganizationService _organizationService;
    private readonly ISettingsService _settingsService;
    private readonly IUserService _userService;
    private readonly IBillingService _billingService;
    private readonly ICompanyProfilesService _companyProfilesService;
    private readonly UserDto _user;

    public HomePageViewModel(IOrganizationService organizationService, ISettingsService settingsService,
        ILanguageService languageService, IUserService userService, IMySessionStorageService sessionStorageService,
        IBillingService billingService, ICompanyProfilesService companyProfilesService, ApiOptions apiOptions,
        AuthenticationStateProvider authenticationStateProvider, UserDto user)
    {
        _organizationService = organizationService;
        _settingsService = settingsService;
        _userService = userService;
        _billingService = billingService;
        _companyProfilesService = companyProfilesService;
        _user = user;
    }

    /// <summary>
    /// Null until InitializeModel has run; afterwards never null.
    /// </summary>
    public List<ApplicationDto>? UserApplications { get; set; }
    public int AllSupplierCount { get; set; }
    public int Last30DaysSuppliers { get; set; }
    public int Last30DaysUsers { get; set; }
    public List<OrganizationsRequirementDto> OrganizationsRequirementDtoList { get; set; } = new();
    public List<InfoNewAdminDto> OrgNews { get; set; } = new();

    public async Task InitializeModel()
    {
        // An HTTP failure gives an empty list, so the dashboard shows no applications instead of
        // failing; other exceptions still propagate.
        try { UserApplications = await _billingService.GetUserApplicationsAsync(); }
        catch (HttpRequestException) { UserApplications = new(); }
    }

    public async Task InitializeAdminComponent()
    {
        // Without an argument this is all suppliers; with 30 it counts only those of the last 30
        // days.
        AllSupplierCount = await _organizationService.CountSuppliersAsync();
        Last30DaysSuppliers = await _organizationService.CountSuppliersAsync(30);
        Last30DaysUsers = await _userService.CountUsersAsync(30);
    }

    public async Task InitializeSupplierComponent(string languageCode)
    {
        OrganizationsRequirementDtoList = await _companyProfilesService.GetOrganizationRequirementsAsync(_user.OrganizationId, languageCode);
        // Only active news is kept, newest first by CreatedAt.
        OrgNews = (await _settingsService.GetInfoPublicNewsAsync(CancellationToken.None))
            .Where(n => n.IsActive).OrderByDescending(n => n.CreatedAt).ToList();
    }
}
