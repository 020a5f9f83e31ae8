/*
 * Shows the privacy policy and the terms of use as two collapsible MudBlazor panels. Each panel
 * body is HTML text picked for the current UI language. OnInitializedAsync first hooks the
 * component to the language container, then awaits RegistrationAcceptTermsViewModel.Initialize,
 * and only afterwards clears _loading. Until then BuildRenderTree emits nothing. Each panel's body
 * fragment searches the view model's Terms for the entry whose first localization has the matching
 * subject. It then picks the localization whose language code equals the language part of the
 * current culture.
 */
using Application.ViewModels.RegistrationViewModel;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using static VeldaBex.Common.Utilities.Enums.Enums;
using VeldaBex.PortalService.Dtos;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.TermOfUse;

public class TermOfUse : ComponentBase
{
    #region Inject

    [Inject]
    private ILanguageContainerService localizer { get; set; }
    #endregion Inject

    #region PrivateDeclaration

    /// <summary>
    /// Starts true so that the first render, which can happen while Initialize is still being
    /// awaited, draws nothing and does not read Terms before it is loaded.
    /// </summary>
    private bool _loading = true;
    #endregion

    #region Parameters

    /// <summary>
    /// Must be set by the parent before initialization, since OnInitializedAsync calls Initialize
    /// on it directly and both panels read its Terms.
    /// </summary>
    [Parameter]
    public RegistrationAcceptTermsViewModel RegistrationAcceptTermsViewModel { get; set; }
    #endregion Parameters

    #region Blazor Methdos

    protected override async Task OnInitializedAsync()
    {
        this.InitLocalizedComponent(localizer);
        // Awaited before _loading is cleared, so whatever Initialize loads into Terms is in place
        // before the panels read it.
        await RegistrationAcceptTermsViewModel.Initialize();

        _loading = false;
        // Requests a render now that _loading is false, so the panels replace the empty output.
        StateHasChanged();
    }
    #endregion

    #region Build Tree
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Sequence numbers here are fixed literals from 0 to 43. Blazor's diff pairs nodes by
        // them, so keep each one unique and literal when adding markup.
        if (!this._loading)
        {
            // 1) MudItem xs=12
            __builder.OpenComponent<global::MudBlazor.MudItem>(0);
            __builder.AddComponentParameter(1, "xs", 12);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
            {
                // 2) MudExpansionPanels
                __builder2.OpenComponent<global::MudBlazor.MudExpansionPanels>(3);
                __builder2.AddComponentParameter(4, "Elevation", 0);
                // MultiExpansion lets both panels be open at the same time instead of one closing
                // when the other opens.
                __builder2.AddComponentParameter(5, "MultiExpansion", true);
                __builder2.AddAttribute(6, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    // 3) First MudExpansionPanel
                    __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(7);
                    __builder3.AddComponentParameter(8, "Style", "overflow-y:auto; overflow-x:auto;");
                    // MaxHeight 300 pairs with the overflow auto style so that long bodies scroll
                    // inside the panel. The inner div repeats the same 300px cap.
                    __builder3.AddComponentParameter(9, "MaxHeight", 300);
                    __builder3.AddComponentParameter(10, "Class", "expanpanelCss");
                    __builder3.AddComponentParameter(11, "HideIcon", false);
                    __builder3.AddAttribute(12, "TitleContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenElement(13, "div");
                        __builder4.AddAttribute(14, "class", "d-flex");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(15);
                        __builder4.AddComponentParameter(16, "Class", "tamplateExpansionPanelTitle mt-1");
                        __builder4.AddAttribute(17, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            __builder5.AddContent(18, localizer.Keys["TermAndConditions:PrivacyPolicy"]);
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }));
                    __builder3.AddAttribute(19, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        // Εδώ βάζουμε το HTML content του PP
                        var language_code = localizer.CurrentCulture.Name.Split('-')[0];
                        // Picks the first term whose first localization has a Subject equal to the
                        // PrivacyPolicy enum name as a string. With no match, a new
                        // InfoNewAdminDto is used so the steps below still run.
                        var infoNewAdminDto = RegistrationAcceptTermsViewModel.Terms
                            .Where(x => x.Localizations.First().Subject == TermType.PrivacyPolicy.ToString())
                            .FirstOrDefault() ?? new InfoNewAdminDto();

                        // language_code above is the culture name up to its first hyphen, so el-GR
                        // gives el and en-US gives en, and it is compared with each localization's
                        // Language.Code. If localizations exist but none is in that language,
                        // FirstOrDefault yields null. If there are no localizations at all, a new
                        // InfoNewAdminLocalizationDto is used.
                        var localizationPP = infoNewAdminDto.Localizations.Count() > 0
                            ? infoNewAdminDto.Localizations.Where(loc => loc.Language.Code == language_code).FirstOrDefault()
                            : new InfoNewAdminLocalizationDto();
                        // A null localization, which is the no-language-match case, renders an
                        // empty panel body instead of throwing.
                        var textPP = localizationPP != null ? localizationPP.Body : "";

                        __builder4.OpenElement(20, "div");
                        __builder4.AddAttribute(21, "style", "max-height:300px;");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(22);
                        __builder4.AddAttribute(23, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            // The cast to MarkupString makes Blazor insert Body as HTML markup
                            // rather than escaped text, so the stored formatting shows.
                            __builder5.AddContent(24, (MarkupString)textPP);
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();   // /MudExpansionPanel

                    #region second panel TOU

                    __builder3.AddMarkupContent(25, "\r\n            ");

                    // 4) Second MudExpansionPanel
                    __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(26);
                    __builder3.AddComponentParameter(27, "Style", "overflow-y:auto; overflow-x:auto;");
                    __builder3.AddComponentParameter(28, "MaxHeight", 300);
                    __builder3.AddComponentParameter(29, "Class", "expanpanelCss mt-3");
                    __builder3.AddComponentParameter(30, "HideIcon", false);
                    __builder3.AddAttribute(31, "TitleContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenElement(32, "div");
                        __builder4.AddAttribute(33, "class", "d-flex");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(34);
                        __builder4.AddComponentParameter(35, "Class", "tamplateExpansionPanelTitle mt-1");
                        __builder4.AddAttribute(36, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            __builder5.AddContent(37, localizer.Keys["TermAndConditions:TermsOfUse"]);
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }));
                    __builder3.AddAttribute(38, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        // Εδώ βάζουμε το HTML content του TOU
                        var language_code = localizer.CurrentCulture.Name.Split('-')[0];
                        // Same lookup as the privacy policy panel, keyed on TermsAndConditions instead;
                        // both must change together.
                        var infoNewAdminDto = RegistrationAcceptTermsViewModel.Terms
                            .Where(x => x.Localizations.First().Subject == TermType.TermsAndConditions.ToString())
                            .FirstOrDefault() ?? new InfoNewAdminDto();

                        // With the culture fr-FR, for example, only a localization whose
                        // Language.Code is fr is chosen; if none exists the result is null and the
                        // body below is empty.
                        var localizationTOU = infoNewAdminDto.Localizations.Count() > 0
                            ? infoNewAdminDto.Localizations.Where(loc => loc.Language.Code == language_code).FirstOrDefault()
                            : new InfoNewAdminLocalizationDto();
                        var textTOU = localizationTOU != null ? localizationTOU.Body : "";

                        __builder4.OpenElement(39, "div");
                        __builder4.AddAttribute(40, "style", "max-height:300px;");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(41);
                        __builder4.AddAttribute(42, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            // The terms of use body is likewise inserted as HTML markup rather
                            // than text.
                            __builder5.AddContent(43, (MarkupString)textTOU);
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();   // /MudExpansionPanel

                    #endregion
                }));
                __builder2.CloseComponent();   // /MudExpansionPanels
            }));
            __builder.CloseComponent(); // /MudItem
        }
    }
    #endregion
}
