/*
 * Shows a modal dialog with the open-application terms loaded from the settings service, a "don't
 * show again" checkbox, and Cancel and Continue buttons. During initialization the component is
 * first registered with the localizer, then the terms for the OpenApplicationTerms section are
 * fetched while a loading flag keeps the body empty. The render tree is built by hand in C#, and
 * the dialog body and action bar are split into helper methods passed as RenderFragments. Continue
 * saves a consent flag only when the checkbox is ticked and then closes the dialog, while Cancel
 * closes it as canceled.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.Buttons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using SDK.Interfaces.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Components.PopUp;

public class OpenApplicationComponent : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Only set when the component is opened as a MudBlazor dialog; both Cancel and Continue end
    /// the dialog through this instance.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    #endregion Parameters

    #region Properties

    [Inject]
    private ISettingsService SettingService { get; set; }

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    /// <summary>
    /// Only the first entry is ever displayed. The list starts empty, so HasTerms stays false until
    /// loading finishes.
    /// </summary>
    private List<InfoNewAdminDto> _applicationsTerms = [];

    /// <summary>
    /// Bound two-way to the checkbox in BuildActionRow and read once in Continue to decide whether
    /// to save the consent.
    /// </summary>
    public bool _dontShowAgain { get; set; } = false;

    /// <summary>
    /// While set, the dialog body renders nothing, so the "no localization" fallback is not shown
    /// before the terms arrive.
    /// </summary>
    private bool _loading = true;

    #endregion Properties

    protected override void OnInitialized()
    {
        // Hooks this component into the localization service before any builder reads
        // localizer.Keys.
        localizer.InitLocalizedComponent(this);
        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        // The first argument is passed as default, and the section id is the enum cast to int. If
        // this call completes asynchronously, Blazor renders once with _loading still true before
        // the list is assigned.
        _applicationsTerms = await SettingService.GetTermsAndConditionsAsync(default, (int)Enums.Section.OpenApplicationTerms);
        _loading = false;
        StateHasChanged();
    }

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    private async Task Continue()
    {
        // The consent is stored under the enum member's name with the value true. When the box is
        // unticked nothing is written and the dialog simply closes.
        if(_dontShowAgain)
        {
            await SettingService.SaveConsent(Enums.ConsentCode.ShowOpenApplictionPopup.ToString(), true);
        }
        // Closes without a result value, so the caller learns only that the user continued, not
        // whether consent was saved.
        MudDialog.Close();
    }

    #region Layout

    /// <summary>
    /// False for both a null list and an empty one. It chooses between the terms text and the
    /// fallback message, and decides whether the Continue button is rendered at all.
    /// </summary>
    private bool HasTerms => _applicationsTerms != null && _applicationsTerms.Count() > 0;

    /// <summary>
    /// Each integer is a sequence number that Blazor's diffing uses to match frames across renders.
    /// Every call site keeps a fixed, distinct number, and the content and action fragments
    /// continue the same numbering.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDivider>(0);
        builder.CloseComponent();
        builder.OpenComponent<MudDialog>(2);
        builder.AddComponentParameter(3, "Style", "border-radius: 8px; padding-top:0px !important");
        builder.AddAttribute(4, "DialogContent", (RenderFragment)BuildDialogContent);
        builder.AddAttribute(21, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudContainer>(5);
        builder.AddComponentParameter(6, "Style", "height:340px; padding-top:0px !important");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(container =>
        {
            if (_loading)
            {
                return;
            }

            container.OpenComponent<MudItem>(8);
            container.AddComponentParameter(9, "Style", "min-height:60px; color:black;");
            container.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudCardContent>(11);
                item.AddComponentParameter(12, "Class", "cardContentServisesCss");
                item.AddAttribute(13, "ChildContent", (RenderFragment)BuildTerms);
                item.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildTerms(RenderTreeBuilder builder)
    {
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "style", "font-size:12px;");
        if (HasTerms)
        {
            // Keeps only the language part of the culture name, so "de-AT" becomes "de". This is
            // then compared case-insensitively with each localization's language code.
            var selectedLanguageCode = localizer.CurrentCulture.Name.Split('-')[0];
            // Only the first terms entry is searched. If none of its localizations matches, a DTO
            // holding the localized "no localization" message is created instead, so the rendering
            // below needs only one path.
            var appDesc = _applicationsTerms.FirstOrDefault().Localizations
                .FirstOrDefault(loc => loc.Language.Code.Equals(selectedLanguageCode, StringComparison.OrdinalIgnoreCase));
            if (appDesc == null)
            {
                appDesc = new InfoNewAdminLocalizationDto { Body = localizer.Keys["Common:NoLocalizationAvaliable"] };
            }

            builder.OpenComponent<MudText>(16);
            // Body is cast to MarkupString, so its HTML is rendered as markup rather than shown as
            // escaped text.
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, (MarkupString)appDesc.Body)));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(19, "span");
            // Reached when the list is null or empty. The message here is plain text, unlike the
            // Body branch.
            builder.AddContent(20, localizer.Keys["Common:NoLocalizationAvaliable"]);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    private void BuildDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(22);
        builder.AddComponentParameter(23, "Spacing", 0);
        builder.AddComponentParameter(24, "Class", "w-100");
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudDivider>(26);
            stack.CloseComponent();
            stack.OpenComponent<MudStack>(28);
            stack.AddComponentParameter(29, "Style", "padding: 24px 32px;");
            stack.AddComponentParameter(30, "Spacing", 3);
            stack.AddComponentParameter(31, "Justify", Justify.SpaceBetween);
            stack.AddComponentParameter(32, "AlignItems", AlignItems.Center);
            stack.AddComponentParameter(33, "Row", true);
            stack.AddAttribute(34, "ChildContent", (RenderFragment)BuildActionRow);
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildActionRow(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCheckBox<bool>>(35);
        builder.AddComponentParameter(36, "Label", localizer.Keys["Common:DontShowAgain"]);
        builder.AddComponentParameter(37, "Color", Color.Primary);
        builder.AddComponentParameter(38, "Value", _dontShowAgain);
        // Value and ValueChanged form the checkbox's two-way binding. Creating the callback with
        // this as receiver re-renders the component after each toggle, so Value stays in step.
        builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _dontShowAgain = value));
        builder.CloseComponent();

        builder.OpenComponent<MudStack>(41);
        builder.AddComponentParameter(42, "Spacing", 3);
        builder.AddComponentParameter(43, "Justify", Justify.FlexEnd);
        builder.AddComponentParameter(44, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(45, "Row", true);
        builder.AddAttribute(46, "ChildContent", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<SecondaryButton>(47);
            buttons.AddComponentParameter(48, "ButtonText", localizer.Keys["Common:Cancel"]);
            buttons.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create(this, Cancel));
            buttons.CloseComponent();

            // Without terms only Cancel is offered, so the user can neither continue nor record
            // consent.
            if (HasTerms)
            {
                buttons.OpenComponent<PrimaryButton>(50);
                buttons.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create(this, Continue));
                buttons.AddComponentParameter(52, "ButtonText", localizer.Keys["Common:Continue"]);
                buttons.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    #endregion Layout
}
