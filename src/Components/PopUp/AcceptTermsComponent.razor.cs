/*
 * Shows a MudBlazor dialog that asks the user to accept the registration terms and conditions. On
 * initialization the component loads the terms from the settings service, showing a spinner until
 * they arrive. It then renders the subject and HTML body of the first term in the current UI
 * language, plus an agreement checkbox. The checkbox state decides whether the Accept control is
 * clickable. Cancel and Accept end the dialog through the cascaded dialog instance, so the caller
 * can tell the two outcomes apart by whether the result is canceled.
 */
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

using SDK.Interfaces.Settings;

using System.Threading;

using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;

namespace VeldaBex.Portal.Components.PopUp;

/// <summary>
/// Builds its markup by hand in BuildRenderTree. The numeric sequence arguments are fixed constants
/// that Blazor's diff uses to match frames between renders, so they must stay stable and unique
/// within each builder when the tree is edited.
/// </summary>
public class AcceptTermsComponent : ComponentBase
{
    /// <summary>
    /// Starts empty and is replaced once the service call completes; only the first entry is ever
    /// displayed.
    /// </summary>
    private List<InfoNewAdminDto> _userTermsToAccept = [];
    /// <summary>
    /// Starts true so the first render, which happens before the async load finishes, shows only
    /// the spinner.
    /// </summary>
    private bool _loading = true;
    /// <summary>
    /// Bound to the checkbox. While false, the Accept control is rendered without a click handler.
    /// </summary>
    private bool isAgreed;

    /// <summary>
    /// Supplied by the enclosing MudBlazor dialog; Cancel and Accept dereference it, so the
    /// component has to be opened as a dialog.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    [Inject]
    private ISettingsService SettingService { get; set; }

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddComponentParameter(1, "Style", "border-radius: 8px;");
        builder.AddAttribute(2, "DialogContent", (RenderFragment)(contentBuilder =>
        {
            // While loading, the dialog content is just the spinner. The actions fragment is still
            // built, so Cancel works during the load.
            if (_loading)
            {
                contentBuilder.OpenComponent<LoadingSpinner.LoadingSpinner>(3);
                contentBuilder.CloseComponent();
                return;
            }

            contentBuilder.OpenComponent<MudItem>(4);
            contentBuilder.AddComponentParameter(5, "Style", "min-height:60px; color:black;");
            contentBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudText>(7);
                itemBuilder.AddComponentParameter(8, "Style", "color:black; font-size:20px;padding-top: 20px;padding-bottom: 20px;");
                itemBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(b => b.AddContent(10, localizer.Keys["TermAndConditions:TermAndConditionPopupTitle"])));
                itemBuilder.CloseComponent();
                itemBuilder.AddMarkupContent(11, "\r\n                ");
                itemBuilder.OpenComponent<MudDivider>(12);
                itemBuilder.CloseComponent();
                itemBuilder.AddMarkupContent(13, "\r\n                ");
                itemBuilder.OpenComponent<MudCardContent>(14);
                itemBuilder.AddComponentParameter(15, "Class", "cardContentCss");
                itemBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenElement(17, "div");
                    cardBuilder.AddAttribute(18, "style", "font-size:12px;");
                    // With no terms returned, the card holds an empty div, but the checkbox and
                    // buttons are still rendered below it.
                    if (_userTermsToAccept != null && _userTermsToAccept.Any())
                    {
                        // Keeps only the neutral language part of the culture name, for example
                        // "fr-CA" becomes "fr", which is then compared with each localization's
                        // language code.
                        var language = localizer.CurrentCulture.Name.Split('-')[0];
                        // If no localization's language code equals the culture prefix, terms
                        // stays null and the fallback below is used.
                        var terms = _userTermsToAccept.FirstOrDefault().Localizations.FirstOrDefault(l => l.Language.Code == language);

                        if (terms == null)
                        {
                            // The placeholder uses the same localized "no localization" text for
                            // both subject and body, so the dialog still renders instead of
                            // failing on a null terms object.
                            terms = new InfoNewAdminLocalizationDto
                            {
                                Subject = localizer.Keys["Common:NoLocalizationAvaliable"],
                                Body = localizer.Keys["Common:NoLocalizationAvaliable"]
                            };
                        }

                        cardBuilder.OpenComponent<MudText>(19);
                        cardBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(b =>
                        {
                            b.OpenElement(21, "b");
                            b.AddContent(22, terms.Subject);
                            b.CloseElement();
                        }));
                        cardBuilder.CloseComponent();
                        cardBuilder.AddMarkupContent(23, "\r\n                        <br>\r\n                            ");
                        cardBuilder.OpenComponent<MudText>(24);
                        // Casting to MarkupString makes Blazor insert Body as raw HTML rather than
                        // as escaped text, so formatting stored in the terms is kept.
                        cardBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(b => b.AddContent(26, (MarkupString)terms.Body)));
                        cardBuilder.CloseComponent();
                        cardBuilder.AddMarkupContent(27, "\r\n                        ");
                        cardBuilder.OpenComponent<MudDivider>(28);
                        cardBuilder.CloseComponent();
                    }
                    cardBuilder.CloseElement();
                }));
                itemBuilder.CloseComponent();
            }));
            contentBuilder.CloseComponent();
            contentBuilder.AddMarkupContent(29, "\r\n            ");
            contentBuilder.OpenComponent<MudItem>(30);
            contentBuilder.AddComponentParameter(31, "xs", 12);
            contentBuilder.AddComponentParameter(32, "sm", 12);
            contentBuilder.AddComponentParameter(33, "Style", "color:black;");
            contentBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(35, "div");
                itemBuilder.AddAttribute(36, "class", "tacbox");
                itemBuilder.OpenElement(37, "input");
                itemBuilder.AddAttribute(38, "id", "checkbox");
                itemBuilder.AddAttribute(39, "type", "checkbox");
                itemBuilder.AddAttribute(40, "style", "width: 30px;height: 30px;");
                // Two-way binding written out by hand: the checked attribute is formatted from
                // isAgreed, and the onchange binder writes the browser's new value back into the
                // field.
                itemBuilder.AddAttribute(41, "checked", BindConverter.FormatValue(isAgreed));
                itemBuilder.AddAttribute(42, "onchange", EventCallback.Factory.CreateBinder(this, value => isAgreed = value, isAgreed));
                // Tells the renderer that the browser itself updates "checked" on the element, so
                // the diff does not fight with the user's click.
                itemBuilder.SetUpdatesAttributeName("checked");
                itemBuilder.CloseElement();
                itemBuilder.AddMarkupContent(43, "\r\n                    ");
                itemBuilder.OpenElement(44, "label");
                itemBuilder.AddAttribute(45, "style", "margin-left: 20px;");
                itemBuilder.AddAttribute(46, "for", "checkbox");
                itemBuilder.AddContent(47, localizer.Keys["TermAndConditions:AgreeToTerms"]);
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
            }));
            contentBuilder.CloseComponent();
        }));
        builder.AddAttribute(48, "DialogActions", (RenderFragment)(actionsBuilder =>
        {
            actionsBuilder.OpenComponent<MudStack>(49);
            actionsBuilder.AddComponentParameter(50, "Spacing", 0);
            actionsBuilder.AddComponentParameter(51, "Class", "w-100");
            actionsBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.OpenComponent<MudDivider>(53);
                stackBuilder.CloseComponent();
                stackBuilder.AddMarkupContent(54, "\r\n\r\n            ");
                stackBuilder.OpenComponent<MudStack>(55);
                stackBuilder.AddComponentParameter(56, "Style", "padding: 24px 32px;");
                stackBuilder.AddComponentParameter(57, "Spacing", 3);
                stackBuilder.AddComponentParameter(58, "Justify", Justify.FlexEnd);
                stackBuilder.AddComponentParameter(59, "AlignItems", AlignItems.Center);
                stackBuilder.AddComponentParameter(60, "Row", true);
                stackBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenComponent<MudStack>(62);
                    rowBuilder.AddComponentParameter(63, "Spacing", 3);
                    rowBuilder.AddComponentParameter(64, "Justify", Justify.FlexEnd);
                    rowBuilder.AddComponentParameter(65, "AlignItems", AlignItems.Center);
                    rowBuilder.AddComponentParameter(66, "Row", true);
                    rowBuilder.AddAttribute(67, "ChildContent", (RenderFragment)(buttonsBuilder =>
                    {
                        buttonsBuilder.OpenElement(68, "div");
                        buttonsBuilder.AddAttribute(69, "style", "padding: 12px 16px 12px 16px;");
                        // The event callback is created with this component as receiver, so the
                        // component re-renders after the handler runs. The same happens after the
                        // checkbox change, which swaps the Accept control.
                        buttonsBuilder.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                        buttonsBuilder.AddAttribute(71, "class", "cancelButtonGray");
                        buttonsBuilder.AddContent(72, localizer.Keys["Common:Cancel"]);
                        buttonsBuilder.CloseElement();

                        // Both branches render the same label. Only the enabled branch attaches
                        // Accept and uses the normalButton class.
                        if (isAgreed)
                        {
                            buttonsBuilder.OpenElement(73, "div");
                            buttonsBuilder.AddAttribute(74, "style", "padding: 12px 16px 12px 16px;");
                            buttonsBuilder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Accept));
                            buttonsBuilder.AddAttribute(76, "class", "normalButton");
                            buttonsBuilder.AddContent(77, localizer.Keys["TermAndConditions:Accept"]);
                            buttonsBuilder.CloseElement();
                        }
                        else
                        {
                            // The disabled look comes only from the CSS class. With no onclick
                            // attached, clicks do nothing.
                            buttonsBuilder.OpenElement(78, "div");
                            buttonsBuilder.AddAttribute(79, "style", "padding: 12px 16px 12px 16px;");
                            buttonsBuilder.AddAttribute(80, "class", "normalButtonDisabled");
                            buttonsBuilder.AddContent(81, localizer.Keys["TermAndConditions:Accept"]);
                            buttonsBuilder.CloseElement();
                        }
                    }));
                    rowBuilder.CloseComponent();
                }));
                stackBuilder.CloseComponent();
            }));
            actionsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs before OnInitializedAsync and before the first render, so the localizer is set up
    /// before any localized key is read.
    /// </summary>
    protected override void OnInitialized()
    {
        localizer.InitLocalizedComponent(this);

        base.OnInitialized();
    }

    /// <summary>
    /// Requests only the registration-terms section, passing its enum value as an int.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // CancellationToken.None means the request is not aborted if the dialog closes early.
        _userTermsToAccept = await SettingService.GetTermsAndConditionsAsync(CancellationToken.None, (int)Enums.Section.RegistrationTerms);
        _loading = false;

        // The explicit re-render replaces the spinner with the loaded content as soon as the data
        // is assigned.
        StateHasChanged();
    }

    private void Cancel()
    {
        // Ends the dialog with a canceled result.
        MudDialog.Cancel();
    }

    /// <summary>
    /// Ends the dialog with a non-canceled result and no data; the checkbox state is not passed
    /// back.
    /// </summary>
    private async Task Accept()
    {
        MudDialog.Close();
    }
}
