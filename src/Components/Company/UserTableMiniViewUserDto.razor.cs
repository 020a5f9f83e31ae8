#pragma warning disable 1591

namespace VeldaBex.Portal.Components.Company
{
    using AKSoftware.Localization.MultiLanguages;
    using AKSoftware.Localization.MultiLanguages.Blazor;
    using VeldaBex.Portal.Components.PopUp;
    using VeldaBex.PortalService.Dtos;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using MudBlazor;

    /// <summary>
    /// The results table of the user search, a page at a time from the back-end; each row opens the
    /// edit dialog.
    /// </summary>
    public class UserTableMiniViewUserDto : ComponentBase
    {
        /// <summary>
        /// Set by the user table component to its own view model, so this table reads the search
        /// results from the same object.
        /// </summary>
        [Parameter]
        public Application.ViewModels.UserPageViewModel.UserPageViewModel UserPageViewModel { get; set; }

        /// <summary>
        /// Supplied by an ancestor through the cascading value named "User"; handed to the dialog.
        /// </summary>
        [CascadingParameter(Name = "User")]
        protected UserDto User { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject] private ILanguageContainerService localizer { get; set; }

        private MudTable<MiniViewUserDto> _table;

        /// <summary>The list the table shows; another list in the view model means a new search.</summary>
        private List<MiniViewUserDto> _shownUsers;

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
        }

        /// <summary>
        /// The form re-renders this table after every change; only a new search sends it back to
        /// its first page.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (_table is null || _shownUsers == UserPageViewModel.Users)
            {
                return;
            }
            if (_table.CurrentPage != 0)
            {
                _table.NavigateTo(0);
            }
            else
            {
                await _table.ReloadServerData();
            }
        }

        /// <summary>
        /// Shows the view model's page when it is the one asked for and not shown yet (a new
        /// search); any other page, or the same page again, is read from the back-end.
        /// </summary>
        private async Task<TableData<MiniViewUserDto>> LoadUsers(TableState state, CancellationToken cancellationToken)
        {
            if (_shownUsers == UserPageViewModel.Users || state.Page != UserPageViewModel.Page || state.PageSize != UserPageViewModel.PageSize)
            {
                await UserPageViewModel.LoadPage(state.Page, state.PageSize);
            }
            _shownUsers = UserPageViewModel.Users;
            return new TableData<MiniViewUserDto> { Items = _shownUsers, TotalItems = UserPageViewModel.TotalCount };
        }

        /// <summary>
        /// The dialog writes into the row while typing; after a save the page is read again, as
        /// the back-end may also have changed the role and status.
        /// </summary>
        private async Task Edit(MiniViewUserDto selectedUser)
        {
            var parameters = new DialogParameters
            {
                { "LoggedUser", User },
                { "selectedUser", selectedUser },
            };
            var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true, BackdropClick = false };
            var dialog = DialogService.Show<UserEditComponent>(string.Empty, parameters, options);
            var result = await dialog.Result;
            if (!result.Canceled)
            {
                await _table.ReloadServerData();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<MiniViewUserDto>>(0);
            builder.AddComponentParameter(1, "Class", "employeePageTable");
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddComponentParameter(3, "Hover", true);
            builder.AddComponentParameter(4, "ServerData", new Func<TableState, CancellationToken, Task<TableData<MiniViewUserDto>>>(LoadUsers));
            builder.AddComponentParameter(5, "HeaderContent", (RenderFragment)RenderHeader);
            builder.AddComponentParameter(6, "RowTemplate", (RenderFragment<MiniViewUserDto>)(user => row => RenderRow(row, user)));
            builder.AddComponentParameter(7, "NoRecordsContent", (RenderFragment)(text => text.AddContent(0, localizer.Keys["Company:NoMatchingRecordsFound"])));
            builder.AddComponentParameter(8, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(0);
                pager.AddComponentParameter(1, "RowsPerPageString", localizer.Keys["Common:RowsPerPage"]);
                pager.AddComponentParameter(2, "InfoFormat", "{first_item}-{last_item} " + localizer.Keys["Common:of"] + " {all_items}");
                pager.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(9, table => _table = (MudTable<MiniViewUserDto>)table);
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            var keys = new[] { "UsersPage:UserName", "UsersPage:FirstName", "UsersPage:LastName", "UsersPage:Email", "UsersPage:CompanyName", "UsersPage:Role", "UsersPage:UserStatus", "Common:Actions" };
            foreach (var key in keys)
            {
                builder.OpenComponent<MudTh>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)(th => th.AddContent(0, localizer.Keys[key])));
                builder.CloseComponent();
            }
        }

        private void RenderRow(RenderTreeBuilder builder, MiniViewUserDto user)
        {
            RenderCell(builder, 0, user.Username);
            RenderCell(builder, 1, user.FirstName);
            RenderCell(builder, 2, user.LastName);
            RenderCell(builder, 3, user.Email);
            RenderCell(builder, 4, user.OrganizationName);
            RenderCell(builder, 5, user.UserGroup == null ? string.Empty : localizer.Keys["CustomerUserGroup:" + user.UserGroup.SystemCode]);
            RenderCell(builder, 6, string.IsNullOrEmpty(user.Status) ? string.Empty : localizer.Keys["Status:" + user.Status]);

            builder.OpenComponent<MudTd>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudIconButton>(0);
                td.AddAttribute(1, "Icon", Icons.Material.Filled.Edit);
                td.AddAttribute(2, "Size", Size.Small);
                td.AddAttribute(3, "title", localizer.Keys["Common:Edit"]);
                td.AddAttribute(4, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Edit(user)));
                td.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderCell(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(td => td.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
