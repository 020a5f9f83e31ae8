/*
 * Shows the consent terms during invitation registration. On initialization it fetches public info
 * entries from the settings service and keeps the first one as the terms. Accept records consent
 * on the shared view model and then notifies the parent through OnClick.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.InvitationViewModel;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using SDK.Interfaces.Settings;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.Invitation;

public partial class Consent
{
    [Parameter]
    public InvitationViewModel InvitationViewModel { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Inject]
    private ISettingsService SettingService { get; set; }

    [Inject]
    private ILanguageContainerService localizer
    {
        get;
        set;
    }

    /// <summary>
    /// Starts as an empty instance so it is never null, and stays empty when the fetch returns null
    /// or no entries.
    /// </summary>
    private InfoNewAdminDto _terms { get; set; } = new InfoNewAdminDto();

    private bool _loading = true;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        this.InitLocalizedComponent(localizer);
        // A new CancellationToken is never cancelled, so this request cannot be aborted from here.
        List<InfoNewAdminDto> infoNewsDtos = await SettingService.GetInfoPublicNewsAsync(new CancellationToken(), 2);

        if (infoNewsDtos != null && infoNewsDtos.Any())
        {
            _terms = infoNewsDtos.FirstOrDefault();

        }
        _loading = false;
    }

    public async Task Accept()
    {
        // Set before the callback so the parent reads the accepted state when it handles OnClick.
        InvitationViewModel.ConsentAccept = true;
        await OnClick.InvokeAsync();
        StateHasChanged();
    }
}
