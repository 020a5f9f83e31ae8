/*
 * Shows the signed-in user the portal's terms documents in tabs. A loading spinner renders first.
 * After the first render, the page fetches every terms entry from the settings service and sorts
 * them into four typed slots. It then clears the loading flag and re-renders, and the tab strip
 * passes each slot, with its type name, to a TermsAndConditionsComponent.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;

using static VeldaBex.Common.Utilities.Enums.Enums;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.LoadingSpinner;
using VeldaBex.Portal.Components.TermsAndConditions;
using VeldaBex.Portal.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using SDK.Interfaces.Settings;
using System.Data;

namespace VeldaBex.Portal.Pages;

[Authorize]
[Layout(typeof(Shared.MainLayout))]
[Route("/termsandconditions")]
public class TermsAndConditionsPage : MyModulesComponentBase
{
    [Inject]
    private ILanguageContainerService localizer { get; set; } = null!;
    [Inject]
    private ISettingsService SettingService { get; set; } = null!;

    private bool _isLoading { get; set; } = true;

    private List<InfoNewAdminDto> _terms { get; set; } = null!;
    private InfoNewAdminDto termsOfUse { get; set; } = null!;
    private InfoNewAdminDto privacyPolicy { get; set; } = null!;
    private InfoNewAdminDto invitationTerms { get; set; } = null!;
    private InfoNewAdminDto changeService { get; set; } = null!;

    // Info
    private InfoNewAdminDto mainPage { get; set; } = null!;
    private InfoNewAdminDto RegistryHelpText { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While loading, only the spinner is emitted; the DTO fields are still unset, so the tabs
        // must not be built.
        if (_isLoading)
        {
            builder.OpenComponent<LoadingSpinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudTabs>(1);
        builder.AddComponentParameter(2, "Centered", false);
        // Keeps every panel's component alive when the user switches tabs, so each one is built
        // once rather than on every tab change.
        builder.AddComponentParameter(3, "KeepPanelsAlive", true);
        builder.AddComponentParameter(4, "ApplyEffectsToContainer", false);
        builder.AddComponentParameter(5, "Border", true);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(tabs =>
        {
            AddTermPanel(tabs, 7, localizer.Keys["TermAndConditions:PrivacyPolicy"], TermType.PrivacyPolicy, privacyPolicy);
            AddTermPanel(tabs, 8, localizer.Keys["TermAndConditions:TermsOfUse"], TermType.TermsAndConditions, termsOfUse);
            AddTermPanel(tabs, 9, localizer.Keys["TermAndConditions:InvitationTerm"], TermType.InvitationTerm, invitationTerms);
            AddTermPanel(tabs, 10, localizer.Keys["TermAndConditions:ChangeService"], TermType.ChangeService, changeService);
        }));
        builder.CloseComponent();
    }

    private static void AddTermPanel(RenderTreeBuilder builder, int sequence, string title, TermType type, InfoNewAdminDto info)
    {
        // The region scopes sequence numbers, so each panel can reuse 0 to 5 without clashing with
        // its sibling panels.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTabPanel>(0);
        builder.AddComponentParameter(1, "Text", title);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<TermsAndConditionsComponent>(3);
            // The component receives the enum name as a string, for example "PrivacyPolicy".
            panel.AddComponentParameter(4, "Type", type.ToString());
            panel.AddComponentParameter(5, "Info", info);
            panel.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Loading only on the first render avoids a refetch on every later render, including the
        // one that StateHasChanged below triggers.
        if (!firstRender) return;

        localizer.InitLocalizedComponent(this);

        _terms = await SettingService.GetTermsAndConditionsAsync();

        // An entry matches when the Subject of its first localization equals the enum name; a type
        // with no matching entry gets an empty DTO. First() throws if a returned entry has no
        // localizations.
        termsOfUse = _terms.Where(x => x.Localizations.First().Subject == TermType.TermsAndConditions.ToString()).FirstOrDefault() ?? new();
        privacyPolicy = _terms.Where(x => x.Localizations.First().Subject == TermType.PrivacyPolicy.ToString()).FirstOrDefault() ?? new();
        invitationTerms = _terms.Where(x => x.Localizations.First().Subject == TermType.InvitationTerm.ToString()).FirstOrDefault() ?? new();
        changeService = _terms.Where(x => x.Localizations.First().Subject == TermType.ChangeService.ToString()).FirstOrDefault() ?? new();

        _isLoading = false;
        // Needed because state changed after rendering; without it, the spinner would stay until
        // some other event re-renders the page.
        StateHasChanged();
        await base.OnAfterRenderAsync(firstRender);
    }
}
