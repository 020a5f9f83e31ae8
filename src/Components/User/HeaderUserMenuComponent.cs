/*
 * Renders the header greeting as one MudText inside a MudStack, built from the UserName,
 * CompanyName and localized welcome text. OnInitialized registers the component with the localizer
 * before the first render. Login awaits the parent's OnLoginClick callback and then re-renders.
 */
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.User
{
    public class HeaderUserMenuComponent : ComponentBase
    {
        [Parameter] public int PendingUserCount { get; set; }
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        [Parameter] public EventCallback OnLoginClick { get; set; }

        [Parameter] public string UserName { get; set; } = string.Empty;
        [Parameter] public string CompanyName { get; set; } = string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 0);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(3);
                stack.AddComponentParameter(4, "Class", "accountCssTextEmail");
                stack.AddAttribute(5, "ChildContent", (RenderFragment)(text =>
                {
                    // With UserName "u1" and CompanyName "c1" this renders "u1, <WelcomeTo text>
                    // c1"; a null or empty UserName renders an empty string even when CompanyName
                    // is set.
                    text.AddContent(6, (!string.IsNullOrEmpty(UserName)) ? $"{UserName}, {localizer.Keys["NavMenu:WelcomeTo"]} {CompanyName}" : "");
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Registers the component with the localizer before its first render, so the welcome
            // text can follow language changes.
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        /// <summary>
        /// The parent's handler runs to completion first, and StateHasChanged then re-renders this
        /// component with any parameters the parent changed.
        /// </summary>
        async Task Login()
        {
            await OnLoginClick.InvokeAsync();
            StateHasChanged();
        }
    }
}
