/*
 * Builds a MudBlazor card by writing its render tree directly. The card has a header showing
 * HeaderText, and a centred body stack with a fixed logo image followed by details read from
 * OrgContent. Both parameters are read each time the tree is built, so values the parent passes in
 * show on the next render.
 */
using Application.ViewModels.OrganizationViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.Card;

public class CardCompany : ComponentBase
{
    [Parameter]
    public string HeaderText { get; set; } = string.Empty;

    [Parameter]
    public OrganizationViewModel OrgContent { get; set; } = new();

    /// <summary>
    /// Each sequence number is a fixed constant tied to one source position, which Blazor's diffing
    /// uses to match frames between renders, so added frames need fresh numbers rather than
    /// renumbering the existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Class", "cardCss");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardHeader>(3);
            card.AddComponentParameter(4, "Class", "cardHeaderBackgroundColor");
            // The title goes into MudCardHeader's CardHeaderContent slot rather than ChildContent,
            // which places it in the header's content area.
            card.AddAttribute(5, "CardHeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudText>(6);
                header.AddComponentParameter(7, "Class", "cardHeaderTextColor");
                header.AddComponentParameter(8, "Typo", Typo.h6);
                header.AddAttribute(9, "ChildContent", (RenderFragment)(title => title.AddContent(10, HeaderText)));
                header.CloseComponent();
            }));
            card.CloseComponent();
            // The literal whitespace only adds text between the header and the content in the
            // output markup.
            card.AddMarkupContent(11, "\r\n    ");

            card.OpenComponent<MudCardContent>(12);
            card.AddComponentParameter(13, "Class", "cardContentCss");
            card.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(15);
                content.AddComponentParameter(16, "Spacing", 3);
                content.AddComponentParameter(17, "Justify", Justify.Center);
                content.AddComponentParameter(18, "AlignItems", AlignItems.Center);
                content.AddAttribute(19, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.AddMarkupContent(20, "<img src=\"/Images/VeldaBex.png\" asp-append-version=\"true\">");
                    // OrgContent starts as an empty instance, but a parent can set it to null; in
                    // that case only the logo is shown.
                    if (OrgContent != null)
                    {
                        stack.OpenComponent<MudText>(21);
                        stack.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, OrgContent.TradingName)));
                        stack.CloseComponent();
                        stack.AddMarkupContent(24, "\r\n                ");

                        stack.OpenComponent<MudText>(25);
                        stack.AddAttribute(26, "ChildContent", (RenderFragment)(text => text.AddContent(27, OrgContent.Name)));
                        stack.CloseComponent();
                        stack.AddMarkupContent(28, "\r\n                ");

                        stack.OpenComponent<MudText>(29);
                        stack.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, OrgContent.OrgId)));
                        stack.CloseComponent();
                        stack.AddMarkupContent(32, "\r\n                ");

                        stack.OpenComponent<MudText>(33);
                        stack.AddAttribute(34, "ChildContent", (RenderFragment)(text =>
                        {
                            // The code and the number are written with no separator, so "GB" and
                            // "123" display as "GB123". VatCountry must not be null when
                            // OrgContent is set, or this line throws during rendering.
                            text.AddContent(35, OrgContent.VatCountry.Code);
                            text.AddContent(36, OrgContent.RegistrationNumber);
                        }));
                        stack.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        // Every OpenComponent needs a matching CloseComponent on the same builder, so this closes
        // the outer MudCard.
        builder.CloseComponent();
    }
}
