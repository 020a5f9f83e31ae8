/*
 * Renders a fixed, localized explanation of how an organization is registered. It shows a title,
 * an ordered list of three steps with a note on consortium registration, an explanation marked
 * with an asterisk, and an unordered list of six items. No data is loaded. Every text comes from
 * localizer.Keys under the TermOfUse prefix, and OnInitialized only hooks the component to the
 * language container before the first render. The markup repeats Angular Material style class
 * names and _ngcontent attributes, all passed through unchanged as static attributes.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.TermOfUse;

public class TermOfUseOrganization : ComponentBase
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
        // Hooks this component to the language container before the first render reads
        // localizer.Keys.
        this.InitLocalizedComponent(localizer);
        base.OnInitialized();
    }

    #region Build Tree
    /// <summary>
    /// Builds one flat sequence without nested fragments, so each OpenElement must be paired with
    /// its CloseElement in order. Sequence numbers run as literals from 0 to 104 and must stay
    /// unique for Blazor's diff.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // Inline styles set the text color, font and spacing on this outer wrapper; only
        // letter-spacing is marked important.
        __builder.AddAttribute(1, "style", "color: #000000de; font: 400 14px / 20px Roboto;letter-spacing: .0179em !important;");
        // The two-argument AddAttribute writes an attribute with no value, so _ngcontent-met-c214
        // appears as a bare name on the element. The inner elements use _ngcontent-evc-c214
        // instead.
        __builder.AddAttribute(2, "_ngcontent-met-c214");
        __builder.AddAttribute(3, "class", "flex-column-start text-align-left ng-tns-c93-0");

        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "_ngcontent-evc-c214");
        __builder.AddAttribute(6, "class", "flex-column-start text-align-left ng-tns-c93-0");

        // title
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "_ngcontent-evc-c214");
        __builder.AddAttribute(9, "class", "mat-body steps-title");
        // The title text is followed by a colon and whitespace added as raw markup, so the colon
        // stays outside the translated string in every language.
        __builder.AddContent(10, localizer.Keys["TermOfUse:PersonRegisteringProcess"]);
        __builder.AddMarkupContent(11, ":\r\n        ");
        __builder.CloseElement();
        __builder.AddMarkupContent(12, "\r\n        ");

        // steps
        __builder.OpenElement(13, "ol");
        // Ordered list of the three registration steps. Its explicit role of list keeps list
        // semantics alongside the custom classes.
        __builder.AddAttribute(14, "_ngcontent-evc-c214");
        __builder.AddAttribute(15, "mat-list");
        __builder.AddAttribute(16, "role", "list");
        __builder.AddAttribute(17, "class", "border-top padding-top-10 steps-list");

        __builder.OpenElement(18, "li");
        __builder.AddAttribute(19, "_ngcontent-evc-c214");
        __builder.AddAttribute(20, "mat-list-item");
        __builder.AddAttribute(21, "role", "listitem");
        __builder.AddAttribute(22, "class", "mat-body list-item");
        __builder.OpenElement(23, "div");
        __builder.AddAttribute(24, "_ngcontent-evc-c214");
        __builder.AddContent(25, localizer.Keys["TermOfUse:IntroductionOfPersonVAT"]);
        __builder.CloseElement();
        __builder.OpenElement(26, "div");
        __builder.AddAttribute(27, "_ngcontent-evc-c214");
        __builder.AddAttribute(28, "class", "subtitle");
        // The italic note is assembled from the Note label, a colon, two translated halves and an
        // asterisk superscript between them. The asterisk points to the explanation further down.
        __builder.OpenElement(29, "i");
        __builder.AddContent(30, localizer.Keys["TermOfUse:Note"]);
        __builder.AddContent(31, ": ");
        __builder.AddContent(32, localizer.Keys["TermOfUse:RegistrationOfConsortium"]);
        __builder.AddContent(33, " ");
        __builder.AddMarkupContent(34, "<sup>*</sup> ");
        __builder.AddContent(35, localizer.Keys["TermOfUse:RegistrationOfConsortium2"]);
        // These three closes end the italic, the subtitle div and the first list item, in that
        // order.
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(36, "\r\n            ");

        __builder.OpenElement(37, "li");
        __builder.AddAttribute(38, "_ngcontent-evc-c214");
        __builder.AddAttribute(39, "mat-list-item");
        __builder.AddAttribute(40, "role", "listitem");
        __builder.AddAttribute(41, "class", "mat-body list-item");
        __builder.AddContent(42, localizer.Keys["TermOfUse:CompletionOfPersonNecessaryData"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(43, "\r\n            ");

        __builder.OpenElement(44, "li");
        __builder.AddAttribute(45, "_ngcontent-evc-c214");
        __builder.AddAttribute(46, "mat-list-item");
        __builder.AddAttribute(47, "role", "listitem");
        __builder.AddAttribute(48, "class", "mat-body list-item");
        __builder.AddContent(49, localizer.Keys["TermOfUse:PersonSectors"]);
        __builder.CloseElement();
        // Ends the ordered list after its third item.
        __builder.CloseElement(); // /ol
        __builder.AddMarkupContent(50, "\r\n            ");

        // notes
        __builder.OpenElement(51, "div");
        __builder.AddAttribute(52, "_ngcontent-evc-c214");
        __builder.AddAttribute(53, "class", "margin-top-10");
        // This asterisk superscript ties the explanation back to the consortium note in the first
        // step.
        __builder.AddMarkupContent(54, "<sup>*</sup> ");
        __builder.AddContent(55, localizer.Keys["TermOfUse:DuringRegistrationOfPersonExplanation"]);
        __builder.AddMarkupContent(56, ":\r\n            ");
        __builder.CloseElement();
        __builder.AddMarkupContent(57, "\r\n            ");

        // Unordered list of six localized items, each carrying the same list-item attributes.
        __builder.OpenElement(58, "ul");
        __builder.AddAttribute(59, "_ngcontent-evc-c214");
        __builder.AddAttribute(60, "mat-list");
        __builder.AddAttribute(61, "role", "list");
        __builder.AddAttribute(62, "class", "notes-list");

        __builder.OpenElement(63, "li");
        __builder.AddAttribute(64, "_ngcontent-evc-c214");
        __builder.AddAttribute(65, "mat-list-item");
        __builder.AddAttribute(66, "role", "listitem");
        __builder.AddAttribute(67, "class", "mat-body list-item");
        __builder.AddContent(68, localizer.Keys["TermOfUse:EnableAccessOfNewUsers"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(69, "\r\n                ");

        __builder.OpenElement(70, "li");
        __builder.AddAttribute(71, "_ngcontent-evc-c214");
        __builder.AddAttribute(72, "mat-list-item");
        __builder.AddAttribute(73, "role", "listitem");
        __builder.AddAttribute(74, "class", "mat-body list-item");
        __builder.AddContent(75, localizer.Keys["TermOfUse:AllowToModifyData"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(76, "\r\n                ");

        __builder.OpenElement(77, "li");
        __builder.AddAttribute(78, "_ngcontent-evc-c214");
        __builder.AddAttribute(79, "mat-list-item");
        __builder.AddAttribute(80, "role", "listitem");
        __builder.AddAttribute(81, "class", "mat-body list-item");
        __builder.AddContent(82, localizer.Keys["TermOfUse:ManagesUsers"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(83, "\r\n                ");

        __builder.OpenElement(84, "li");
        __builder.AddAttribute(85, "_ngcontent-evc-c214");
        __builder.AddAttribute(86, "mat-list-item");
        __builder.AddAttribute(87, "role", "listitem");
        __builder.AddAttribute(88, "class", "mat-body list-item");
        __builder.AddContent(89, localizer.Keys["TermOfUse:SetEmails"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(90, "\r\n                ");

        __builder.OpenElement(91, "li");
        __builder.AddAttribute(92, "_ngcontent-evc-c214");
        __builder.AddAttribute(93, "mat-list-item");
        __builder.AddAttribute(94, "role", "listitem");
        __builder.AddAttribute(95, "class", "mat-body list-item");
        __builder.AddContent(96, localizer.Keys["TermOfUse:CanModifyCategorization"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(97, "\r\n                ");

        __builder.OpenElement(98, "li");
        __builder.AddAttribute(99, "_ngcontent-evc-c214");
        __builder.AddAttribute(100, "mat-list-item");
        __builder.AddAttribute(101, "role", "listitem");
        __builder.AddAttribute(102, "class", "mat-body list-item");
        __builder.AddContent(103, localizer.Keys["TermOfUse:CanDeleteCompany"]);
        // Only the last item ends with a period, which is appended as markup after the translated
        // text.
        __builder.AddMarkupContent(104, ".\r\n                ");
        __builder.CloseElement();
        __builder.CloseElement(); // /ul

        // Closes the inner wrapper and then the outer styled div opened at sequence 0.
        __builder.CloseElement();
        __builder.CloseElement();
    }
    #endregion
}
