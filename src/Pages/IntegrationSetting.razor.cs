/*
 * Code-behind for a signed-in page that lists integration settings and opens an edit dialog for
 * one of them. On start it fetches every setting once, keeps that full list, and shows a separate
 * copy of it. Edits happen in a popup dialog that receives the chosen setting.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SDK.Interfaces.Integration;
using SDK.Interfaces.Language;

namespace VeldaBex.Portal.Pages;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class IntegrationSetting : ComponentBase
{
    [Inject] private ILanguageContainerService localizer { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private IIntegrationService IntegrationService { get; set; }
    [Inject] private ILanguageService LanguageService { get; set; }
    private bool loading = true;
    private List<IntegrationSettingDto> _allIntegrationSettings = new();
    /// <summary>
    /// A separate list from the full one, so changing which rows are shown leaves the full list
    /// intact; both lists hold the same item objects.
    /// </summary>
    private List<IntegrationSettingDto> _integrationSettingsToShow = new();
    private string _searchIntegrationSettings = string.Empty;

    protected override async Task OnInitializedAsync()
    {
        // Runs before any localized key is read.
        localizer.InitLocalizedComponent(this);
        _allIntegrationSettings = await IntegrationService.GetIntergationSettingssAsync(CancellationToken.None);
        _integrationSettingsToShow = new List<IntegrationSettingDto>(_allIntegrationSettings);

        // Clearing the flag and re-rendering only after the fetch finishes lets the page show a
        // loading state until then.
        loading = false;
        StateHasChanged();
    }

    private List<IntegrationSettingDto> SearchIntegrationSettings()
    {
        // Each call builds a new copy of the full list and returns it.
        _integrationSettingsToShow = new List<IntegrationSettingDto>(_allIntegrationSettings);

        return _integrationSettingsToShow;
    }

    private async Task Edit(IntegrationSettingDto selectedIntegrationSetting)
    {

        // Clicking outside the dialog does not close it.
        var opt = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false };
        var parameters = new DialogParameters();
        parameters.Add("SelectedIntegrationSetting", selectedIntegrationSetting);

        // Waiting on Result makes the method finish only when the dialog closes; the dialog's
        // result is not used and the list is not reloaded here.
        await DialogService.Show<IntegrationSettingsEditComponent>(localizer.Keys["Common:Edit"], parameters, opt).Result;
    }
}
