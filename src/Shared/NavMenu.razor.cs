/*
 * Builds the side navigation menu in code rather than markup, producing a MudNavMenu whose height
 * style, logo and item rendering depend on the IsOpen parameter. BuildRenderTree emits the logo, a
 * fixed list of top-level links, and two collapsible groups of links. Each link goes through
 * AddMenuItem and each group through AddMenuGroup. Both helpers wrap their output in a render-tree
 * region so that each can number its frames from zero.
 */
using VeldaBex.Portal.Components.NavMenuItem;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Shared;

public class NavMenu : ComponentBase
{
    private const string HomeIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>";
    private const string ItemIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M20,4H4C2.89,4,2,4.9,2,6v12c0,1.1,0.89,2,2,2h16c1.1,0,2-0.9,2-2V6C22,4.9,21.11,4,20,4z M20,18H4V8h16V18z M18,17h-6v-2 h6V17z M7.5,17l-1.41-1.41L8.67,13l-2.59-2.59L7.5,9l4,4L7.5,17z\"/></g>";
    private const string GroupExpandIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M7.41 8.59L12 13.17l4.59-4.58L18 10l-6 6-6-6 1.41-1.41z\"/>";
    private const string GroupIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm16-4H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-1 9H9V9h10v2zm-4 4H9v-2h6v2zm4-8H9V5h10v2z\"/>";

    [Parameter] public string CurrentCompany { get; set; }
    [Parameter] public bool IsOpen { get; set; }

    private bool _showToolTip;

    protected override void OnParametersSet()
    {
        // Recomputed on every parameter update, so it always mirrors the latest IsOpen value.
        _showToolTip = !IsOpen;

        base.OnParametersSet();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudNavMenu>(0);
        // The menu's height offset differs between the open and closed states; in both states it
        // scrolls vertically and clips horizontally.
        builder.AddComponentParameter(1, "Style", IsOpen
            ? "height: calc(100% - 93px); overflow-y: auto; overflow-x:hidden"
            : "height: calc(100% - 176px); overflow-y: auto; overflow-x:hidden");
        // The menu body is passed as a RenderFragment, so this lambda runs against the nested
        // builder MudNavMenu supplies, not against the outer builder.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(menu =>
        {
            // The two logo branches use distinct sequence numbers (3 and 4), so toggling IsOpen
            // lets the diff replace one markup block with the other.
            if (IsOpen)
            {
                menu.AddMarkupContent(3, "<div Class=\"HeadetLogoText px-4\" b-qz2krqphn6><img src=\"/Images/portalOne.png\" width=\"200\" height=\"39\" b-qz2krqphn6></div>");
            }
            else
            {
                menu.AddMarkupContent(4, "<div class=\"HeadetLogoText px-1\" style=\"font-size:20px;text-align:center;\" b-qz2krqphn6><img src=\"/Images/CosmoLogo.png\" width=\"24\" height=\"24\" b-qz2krqphn6></div>");
            }

            // Sequence numbers 5 to 14 are fixed literals rather than a counter, keeping each
            // entry's identity stable across renders as Blazor's diffing expects.
            AddMenuItem(menu, 5, "/dashboard", HomeIcon, "Αρχική");
            AddMenuItem(menu, 6, "/company", ItemIcon, "Εταιρείες");
            AddMenuItem(menu, 7, "/scoring", ItemIcon, "Scoring");
            AddMenuItem(menu, 8, "/user", ItemIcon, "Χρήστες");
            AddMenuItem(menu, 9, "/page3", ItemIcon, "Integration Settings");
            AddMenuItem(menu, 10, "/page3", ItemIcon, "e-mail Templates");
            AddMenuItem(menu, 11, "/page3", ItemIcon, "Ανακοινώσεις");
            AddMenuItem(menu, 12, "/page3", ItemIcon, "Συχνές Ερωτήσεις");

            AddMenuGroup(menu, 13, "Logs", group =>
            {
                // Numbering restarts at 0 here because these calls write into the group's own
                // ChildContent fragment, a separate frame sequence.
                AddMenuItem(group, 0, "/page3", ItemIcon, "e-mail Log");
                AddMenuItem(group, 1, "/page4", ItemIcon, "Integration Results");
            });

            AddMenuGroup(menu, 14, "Εκπαιδευτικό Υλικό", group =>
            {
                AddMenuItem(group, 0, "/page3", ItemIcon, "auctionONE: Δημοπρασίες");
                AddMenuItem(group, 1, "/page4", ItemIcon, "sourceONE: Αιτήματα & Διαγωνισμοί");
                AddMenuItem(group, 2, "/page4", ItemIcon, "tradeONE: Λήψη Παραγγελιών");
            });
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The region gives the component's frames their own sequence space, so the literal numbers 0
    /// to 4 inside never clash with the caller's sequence. IsOpen is forwarded so every item
    /// follows the menu's open or closed state.
    /// </summary>
    private void AddMenuItem(RenderTreeBuilder builder, int sequence, string goTo, string icon, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<NavMenuItem>(0);
        builder.AddComponentParameter(1, "IsOpen", IsOpen);
        builder.AddComponentParameter(2, "GoTo", goTo);
        builder.AddComponentParameter(3, "MenuIcon", icon);
        builder.AddComponentParameter(4, "Text", text);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Static because it reads only constants and its arguments. Groups are rendered collapsed
    /// (Expanded false), with the supplied items fragment rendered as the group's content.
    /// </summary>
    private static void AddMenuGroup(RenderTreeBuilder builder, int sequence, string title, RenderFragment items)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudNavGroup>(0);
        builder.AddComponentParameter(1, "ExpandIcon", GroupExpandIcon);
        builder.AddComponentParameter(2, "Icon", GroupIcon);
        builder.AddComponentParameter(3, "Class", "navText");
        builder.AddComponentParameter(4, "Style", "background-color:white !important;");
        builder.AddComponentParameter(5, "Title", title);
        builder.AddComponentParameter(6, "Expanded", false);
        builder.AddAttribute(7, "ChildContent", items);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
