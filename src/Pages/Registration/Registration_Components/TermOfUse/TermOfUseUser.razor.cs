/*
 * Renders a fixed, localized description of how an existing user is registered. It shows a title,
 * an ordered list of three steps and a closing sentence in its own div. OnInitialized only hooks
 * the component to the language container. All text comes from localizer.Keys, and nothing is
 * loaded.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.TermOfUse;

public class TermOfUseUser : ComponentBase
{
    #region Inject

    /// <summary>
    /// Represents an instance of the <see cref="ILanguageContainerService"/> interface.
    /// </summary>
    [Inject]
    private ILanguageContainerService localizer { get; set; }

    #endregion Inject

    protected override void OnInitialized()
    {
        // Must run before the first render, which reads localizer.Keys for every text.
        this.InitLocalizedComponent(localizer);
        base.OnInitialized();
    }

    #region Build Tree
    /// <summary>
    /// One flat build with literal sequence numbers from 0 to 39. Each OpenElement needs its
    /// matching CloseElement in order, and the numbers must stay unique for Blazor's diff.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "style", "color: #000000de; font: 400 14px / 20px Roboto;letter-spacing: .0179em !important;");
        // Valueless attribute copied as a bare name, as on every element here. Unlike the
        // organization page, this outer div has no inner wrapper.
        __builder.AddAttribute(2, "_ngcontent-evc-c214");
        __builder.AddAttribute(3, "class", "flex-column-start text-align-left ng-tns-c93-2");

        // title
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "_ngcontent-evc-c214");
        __builder.AddAttribute(6, "class", "steps-title");
        __builder.AddContent(7, localizer.Keys["TermOfUse:ProcessOfRegisteringExistingUser"]);
        // The colon after the title is raw markup, kept outside the translated string.
        __builder.AddMarkupContent(8, ":\r\n    ");
        __builder.CloseElement();
        __builder.AddMarkupContent(9, "\r\n    ");

        // steps
        __builder.OpenElement(10, "ol");
        // The ordered list holds exactly three localized items, each with the same list-item
        // attributes.
        __builder.AddAttribute(11, "_ngcontent-evc-c214");
        __builder.AddAttribute(12, "mat-list");
        __builder.AddAttribute(13, "role", "list");
        __builder.AddAttribute(14, "class", "border-top padding-top-10 steps-list");

        __builder.OpenElement(15, "li");
        __builder.AddAttribute(16, "_ngcontent-evc-c214");
        __builder.AddAttribute(17, "mat-list-item");
        __builder.AddAttribute(18, "role", "listitem");
        __builder.AddAttribute(19, "class", "mat-body list-item");
        __builder.AddContent(20, localizer.Keys["TermOfUse:EnterVATOfPerson"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(21, "\r\n        ");

        __builder.OpenElement(22, "li");
        __builder.AddAttribute(23, "_ngcontent-evc-c214");
        __builder.AddAttribute(24, "mat-list-item");
        __builder.AddAttribute(25, "role", "listitem");
        __builder.AddAttribute(26, "class", "mat-body list-item");
        __builder.AddContent(27, localizer.Keys["TermOfUse:UserVATAlreadyExists"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(28, "\r\n        ");

        __builder.OpenElement(29, "li");
        __builder.AddAttribute(30, "_ngcontent-evc-c214");
        __builder.AddAttribute(31, "mat-list-item");
        __builder.AddAttribute(32, "role", "listitem");
        __builder.AddAttribute(33, "class", "mat-body list-item");
        __builder.AddContent(34, localizer.Keys["TermOfUse:ConfirmUserDataAndRegister"]);
        __builder.CloseElement();
        // Ends the ordered list; the final sentence below sits outside it in its own div.
        __builder.CloseElement(); // /ol
        __builder.AddMarkupContent(35, "\r\n    ");

        __builder.OpenElement(36, "div");
        __builder.AddAttribute(37, "_ngcontent-evc-c214");
        __builder.AddAttribute(38, "class", "margin-top-10 margin-left-10 user-final-text");
        // The closing sentence is styled by its margin classes and user-final-text, separately
        // from the numbered steps.
        __builder.AddContent(39, localizer.Keys["TermOfUse:CompnanyAccountAdminMustActivateTheUser"]);
        __builder.CloseElement();

        // Closes the outer div opened at sequence 0.
        __builder.CloseElement();
    }
    #endregion
}
