using Application.Services.Common;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Customer;
using SDK.Interfaces.Messages;
using SDK.Interfaces.User;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.LayoutViewModel;

/// <summary>The main layout: the tenant's theme, the signed-in user and the menu's counts.</summary>
public class LayoutViewModel : NoLayoutViewModel
{
    private readonly IUserService _userService;
    private readonly IMessagesService _messagesService;

    public LayoutViewModel(ApiOptions apiOptions, IAttachmentService attachmentService, ICustomerService customerService,
        IUserService userService, IMessagesService messagesService)
        : base(apiOptions, attachmentService, customerService)
    {
        _userService = userService;
        _messagesService = messagesService;
    }

    public UserDto? User { get; set; }
    public int UnreadMessages { get; set; }
    /// <summary>Users waiting for activation that the signed-in user may activate.</summary>
    public int PendingUserCount { get; set; }

    public async Task InitializeLayout()
    {
        await InitializeModel();
        User = await _userService.GetCurrentUserAsync();
        if (User is null) return;
        UnreadMessages = await _messagesService.CountUnreadMessagesAsync();
        PendingUserCount = await _userService.CountPendingUsersAsync();
    }

    /// <summary>The browser window's size, from the JS function getWindowDimensions.</summary>
    public class WindowDimension
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
