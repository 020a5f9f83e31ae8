/*
 * Renders the account strip: an avatar holding the user's initial, the company name above the user
 * name, and a log-out icon with a localized tooltip. The markup is built by hand in
 * BuildRenderTree as nested render fragments inside a row MudStack. OnInitialized registers the
 * component with the localizer, which runs before the first render reads a key. Clicking the icon
 * runs LogOut, which navigates to the logout route.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using MudBlazor;

namespace VeldaBex.Portal.Components.User;

public class UserMenuComponent : ComponentBase
{
    /// <summary>
    /// Inner SVG clipped to a 24 by 24 rectangle; unlike the tooltips, no ViewBox is passed to
    /// MudIcon for it.
    /// </summary>
    private string _logOutIcon = "<g clip-path=\"url(#clip0_2282_8427)\"><path d=\"M5 22C4.73478 22 4.48043 21.8946 4.29289 21.7071C4.10536 21.5196 4 21.2652 4 21V3C4 2.73478 4.10536 2.48043 4.29289 2.29289C4.48043 2.10536 4.73478 2 5 2H19C19.2652 2 19.5196 2.10536 19.7071 2.29289C19.8946 2.48043 20 2.73478 20 3V6H18V4H6V20H18V18H20V21C20 21.2652 19.8946 21.5196 19.7071 21.7071C19.5196 21.8946 19.2652 22 19 22H5ZM18 16V13H11V11H18V8L23 12L18 16Z\"/></g><defs><clipPath id=\"clip0_2282_8427\"><rect width=\"24\" height=\"24\"/></clipPath></defs>";

    [Parameter] public string CurrentCompany { get; set; }

    [Parameter] public string UserName { get; set; }

    /// <summary>
    /// Used twice: for registration in OnInitialized and for the tooltip text on every render.
    /// </summary>
    [Inject] private ILanguageContainerService localizer { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "accountCss");

        builder.OpenComponent<MudStack>(2);
        builder.AddComponentParameter(3, "Style", "padding:0.75rem");
        builder.AddComponentParameter(4, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(5, "Justify", Justify.FlexEnd);
        builder.AddComponentParameter(6, "Spacing", 2);
        // Row lays the avatar, the text stack and the icon side by side, pushed to the end and
        // centred vertically.
        builder.AddComponentParameter(7, "Row", true);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(outer =>
        {
            outer.OpenComponent<MudAvatar>(9);
            outer.AddComponentParameter(10, "Style", "height:32px; width:32px;");
            outer.AddComponentParameter(11, "Color", Color.Primary);
            outer.AddAttribute(12, "ChildContent", (RenderFragment)(avatar =>
            {
                // Shows only the first character, uppercased, so a UserName starting with "m"
                // shows "M". The empty check comes first because Substring(0, 1) throws on an
                // empty or null string, in which case the avatar stays blank.
                avatar.AddContent(13, !string.IsNullOrEmpty(UserName) ? UserName.Substring(0, 1).ToUpper() : "");
            }));
            outer.CloseComponent();
            // Reproduces the whitespace between elements that the layout would otherwise lose.
            outer.AddMarkupContent(14, "\r\n            ");

            outer.OpenComponent<MudStack>(15);
            outer.AddComponentParameter(16, "Spacing", 0);
            outer.AddAttribute(17, "ChildContent", (RenderFragment)(texts =>
            {
                texts.OpenComponent<MudText>(18);
                texts.AddComponentParameter(19, "Class", "accountCssTextCompany");
                texts.AddAttribute(20, "ChildContent", (RenderFragment)(company =>
                {
                    company.AddContent(21, CurrentCompany);
                }));
                texts.CloseComponent();
                texts.AddMarkupContent(22, "\r\n                ");

                texts.OpenComponent<MudText>(23);
                texts.AddComponentParameter(24, "Class", "accountCssTextEmail");
                texts.AddAttribute(25, "ChildContent", (RenderFragment)(email =>
                {
                    // A null UserName becomes empty text instead of being passed on.
                    email.AddContent(26, !string.IsNullOrEmpty(UserName) ? UserName : "");
                }));
                texts.CloseComponent();
            }));
            outer.CloseComponent();
            outer.AddMarkupContent(27, "\r\n        ");

            outer.OpenComponent<MudTooltip>(28);
            outer.AddComponentParameter(29, "Placement", Placement.Right);
            outer.AddAttribute(30, "ChildContent", (RenderFragment)(icon =>
            {
                icon.OpenComponent<MudIcon>(31);
                icon.AddComponentParameter(32, "Icon", _logOutIcon);
                // Passed as an extra attribute under the name onclick. The callback is created
                // with this component as receiver, so the component re-renders after LogOut
                // completes.
                icon.AddComponentParameter(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LogOut));
                icon.CloseComponent();
            }));
            outer.AddAttribute(34, "TooltipContent", (RenderFragment)(tip =>
            {
                tip.OpenElement(35, "div");
                tip.AddAttribute(36, "class", "tooltipCss p-2");
                // The key is looked up on each render, so the text follows whatever language the
                // container currently holds.
                tip.AddContent(37, localizer.Keys["UsersPage:Logout"]);
                tip.CloseElement();
            }));
            outer.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // Registers the component with the language container service before any render.
        localizer.InitLocalizedComponent(this);

        base.OnInitialized();
    }

    private async Task LogOut()
    {
        // Goes to the authentication/logout route relative to the app base, marking the navigation
        // as a logout so the authentication page signs the user out. The method awaits nothing, so
        // it completes synchronously.
        NavigationManager.NavigateToLogout("authentication/logout");
    }
}
