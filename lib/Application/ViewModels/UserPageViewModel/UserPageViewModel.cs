using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.UserPageViewModel;

/// <summary>The user search: across all organisations (staff) or within one, a page at a time.</summary>
public class UserPageViewModel
{
    private readonly IOrganizationService _organizationService;
    private readonly IUserService _userService;
    /// <summary>The criteria of the last search; paging keeps them, whatever has been typed since.</summary>
    private SearchUserDto _searched = new();

    public UserPageViewModel(IOrganizationService organizationService, ISettingsService settingsService, IUserService userService)
    {
        _organizationService = organizationService;
        _userService = userService;
    }

    /// <summary>The organisation in view; Id 0 means all organisations.</summary>
    public ViewOrganizationDto ViewOrganizationDto { get; set; } = new();

    /// <summary>The criteria as typed in the search form.</summary>
    public SearchUserDto SearchUser { get; set; } = new();

    /// <summary>The page of users shown; a new search puts a new list here.</summary>
    public List<MiniViewUserDto> Users { get; private set; } = new();

    public int TotalCount { get; private set; }

    public int Page => _searched.Page;

    public int PageSize => _searched.PageSize;

    /// <summary>Starts with the first page of all users in view.</summary>
    public async Task InitializeModel(string selectedOrganizationIdentifier)
    {
        SearchUser = new SearchUserDto { OrganizationId = ViewOrganizationDto.Id };
        await SearchUsers();
    }

    /// <summary>Searches with the criteria as typed, scoped to the organisation in view, and shows the first page.</summary>
    public async Task SearchUsers()
    {
        _searched = new SearchUserDto
        {
            OrganizationName = SearchUser.OrganizationName,
            FullName = SearchUser.FullName,
            Email = SearchUser.Email,
            UserStatusCode = SearchUser.UserStatusCode,
            OrganizationId = ViewOrganizationDto.Id,
            PageSize = _searched.PageSize,
        };
        await LoadPage(0, _searched.PageSize);
    }

    /// <summary>Reads one page of the last search again.</summary>
    public async Task LoadPage(int page, int pageSize)
    {
        _searched.Page = page;
        _searched.PageSize = pageSize;
        var result = await _userService.SearchUsersAsync(_searched);
        Users = result.Users;
        TotalCount = result.TotalCount;
    }
}
