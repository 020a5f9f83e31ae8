/*
 * Code-behind for the navigation menu. It receives the unread message count, the current user and
 * the pending user count from its parent, and gets navigation, message and localization services
 * by injection. On initialization it registers itself with the localization container before the
 * base initialization runs.
 */
using VeldaBex.Portal.Helpers;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using SDK.Interfaces.Messages;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;

namespace VeldaBex.Portal.Components.NavigationMenu;

public partial class NavigationMenu : MyModulesComponentBase
{
    #region Parameters
    [Parameter]
    public int UnreadMessages { get; set; }

    /// <summary>
    /// Starts as an empty UserDto, so the menu never starts with a null user.
    /// </summary>
    [Parameter]
    public UserDto User { get; set; } = new UserDto();

    [Parameter]
    public int PendingUserCount { get; set; }

    #endregion

    #region Private Properties
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IMessagesService MessagesService { get; set; }

    [Inject]
    private ILanguageContainerService localizer { get; set; } = null!;

    #endregion

    #region Initializations Functions

    #region OnInite
    /// <inheritdoc />
    protected override void OnInitialized()
    {
        localizer.InitLocalizedComponent(this);

        base.OnInitialized();
    }
    #endregion

    #endregion
}
