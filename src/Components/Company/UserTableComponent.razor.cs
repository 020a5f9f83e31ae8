/*
 * Lets the user filter users by company name, user name, email and status, and renders a child
 * component below the form. OnInitializedAsync builds a UserPageViewModel from the injected
 * organization, settings and user services, hands it the ViewOrganizationDto parameter, and
 * initializes it for the selected organization. A spinner is rendered while this runs. Every edit
 * in the search form is written straight into the view model's SearchUser, and the search button
 * runs SearchUsers. The same view model instance is passed to the UserTableMiniViewUserDto child.
 * The company name field appears only when the organization parameter has Id 0.
 */
#pragma warning disable 1591

namespace VeldaBex.Portal.Components.Company
{
    using AKSoftware.Localization.MultiLanguages;
    using AKSoftware.Localization.MultiLanguages.Blazor;
    using Application.Interfaces;
    using Application.ViewModels;
    using Application.ViewModels.UserPageViewModel;
    using VeldaBex.Common.Utilities.Enums;
    using VeldaBex.Portal.Components.Buttons;
    using VeldaBex.Portal.Components.LoadingSpinner;
    using VeldaBex.Portal.Shared;
    using VeldaBex.PortalService.Dtos;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using MudBlazor;
    using MudBlazor.Extensions;
    using SDK.Interfaces.Language;
    using SDK.Interfaces.Organization;
    using SDK.Interfaces.Settings;
    using SDK.Interfaces.User;
    using System.Security.Authentication;


    /// <summary>
    /// Component that searches and lists users.
    /// </summary>
    [Layout(typeof(MainLayout))]
    public class UserTableComponent : ComponentBase
    {
        /// <summary>
        /// Gets or sets the identifier of the selected organization.
        /// </summary>
        [Parameter]
        public string SelectedOrganizationIdentifier { get; set; }

        [CascadingParameter(Name = "User")]
        protected UserDto User { get; set; }

        /// <summary>
        /// Shared by reference with the child component rendered below. Because it is a mutable
        /// object parameter, Blazor re-renders that child whenever this component renders, for
        /// example after a search.
        /// </summary>
        public UserPageViewModel _userPageViewModel;

        /// <summary>
        /// Initializes the component asynchronously with the current language configuration.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            _userPageViewModel = new UserPageViewModel(OrganizationService, SettingsService, UserService);


            // Set before InitializeModel so the view model already holds the organization passed
            // in when it initializes. When the parent supplies none, this is the default empty
            // ViewOrganizationDto.
            _userPageViewModel.ViewOrganizationDto = ViewOrganizationDto;
            // Until this completes, loading stays true, and the render that happens at the first
            // await shows only the spinner.
            await _userPageViewModel.InitializeModel(SelectedOrganizationIdentifier);

            loading = false;
            StateHasChanged();
        }

        /// <summary>
        /// Sequence numbers are fixed constants so the diff can match frames between renders. They
        /// restart at 0 inside each RenderFragment lambda, since each fragment is diffed on its
        /// own.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (loading)
            {
                builder.OpenComponent<global::VeldaBex.Portal.Components.LoadingSpinner.LoadingSpinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudPaper>(1);
            builder.AddComponentParameter(2, "Class", "mudPaperIndex ");
            builder.AddComponentParameter(3, "Elevation", 0);
            builder.AddAttribute(4, "ChildContent", new RenderFragment(paper =>
            {
                paper.OpenComponent<MudStack>(0);
                paper.AddComponentParameter(1, "Spacing", 3);
                paper.AddAttribute(2, "ChildContent", new RenderFragment(stack =>
                {
                    stack.OpenComponent<MudItem>(0);
                    stack.AddComponentParameter(1, "xs", 12);
                    stack.AddAttribute(2, "ChildContent", new RenderFragment(RenderSearchForm));
                    stack.CloseComponent();

                    stack.OpenComponent<MudItem>(3);
                    stack.AddComponentParameter(4, "xs", 12);
                    stack.AddAttribute(5, "ChildContent", new RenderFragment(item =>
                    {
                        item.OpenComponent<UserTableMiniViewUserDto>(0);
                        // The child receives the whole view model rather than a copy of the
                        // results, so later searches are visible to it through the same instance.
                        item.AddComponentParameter(1, "UserPageViewModel", _userPageViewModel);
                        item.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Service for localized texts.
        /// </summary>
        [Inject]
        private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Service for displaying dialogs to the user.
        /// </summary>
        [Inject]
        private IDialogService DialogService { get; set; }

        /// <summary>
        /// Service for retrieving users.
        /// </summary>
        [Inject]
        private IUserService UserService { get; set; }

        /// <summary>
        /// Passed, together with OrganizationService and UserService, into the UserPageViewModel
        /// constructor.
        /// </summary>
        [Inject]
        /// <summary>
        /// Service responsible for settings data.
        /// </summary>
        private ISettingsService SettingsService { get; set; }

        [Inject]
        /// <summary>
        /// Service responsible for Organization data operations.
        /// </summary>
        private IOrganizationService OrganizationService { get; set; }

        private int _selectedStatus;

        /// <summary>
        /// Defaults to a new instance, so a parent that supplies no organization leaves Id at 0.
        /// That is the case in which the search form adds the company name field.
        /// </summary>
        [Parameter] public  ViewOrganizationDto ViewOrganizationDto { get; set; } = new ViewOrganizationDto();

        /// <summary>
        /// Gets or sets a value indicating whether the component should display a loading state.
        /// </summary>
        private bool loading = true;

        [Inject]
        /// <summary>
        /// Service responsible for Language data operations.
        /// </summary>
        private ILanguageService LanguageService { get; set; }

        /// <summary>
        /// Renders the search title, the filter fields and the search button.
        /// </summary>
        private void RenderSearchForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Class", "companySettingsTitle");
            builder.AddAttribute(2, "ChildContent", new RenderFragment(text => text.AddContent(0, localizer.Keys["UsersPage:UserSearch"])));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(3);
            builder.AddComponentParameter(4, "Class", "mt-3");
            builder.AddAttribute(5, "ChildContent", new RenderFragment(grid =>
            {
                // Id 0 means no single organization is set, so the user may also filter by company
                // name. With a real organization id, the field is left out and only user name,
                // email and status remain.
                if (ViewOrganizationDto.Id == 0)
                {
                    // Each field sits in a region keyed by the sequence passed here (0, 1 and 2).
                    // When the company field is left out, the user name and email fields still
                    // match their earlier frames.
                    RenderSearchField(grid, 0, "UsersPage:CompanyName", _userPageViewModel.SearchUser.OrganizationName,
                        value => _userPageViewModel.SearchUser.OrganizationName = value);
                }

                RenderSearchField(grid, 1, "UsersPage:UserName", _userPageViewModel.SearchUser.FullName,
                    value => _userPageViewModel.SearchUser.FullName = value);

                RenderSearchField(grid, 2, "UsersPage:Email", _userPageViewModel.SearchUser.Email,
                    value => _userPageViewModel.SearchUser.Email = value);

                grid.OpenComponent<MudItem>(3);
                grid.AddComponentParameter(4, "xs", 12);
                grid.AddComponentParameter(5, "sm", 3);
                grid.AddAttribute(6, "ChildContent", new RenderFragment(RenderStatusSelect));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(7);
                grid.AddComponentParameter(8, "Style", "display: flex; align-items: flex-end;");
                grid.AddAttribute(9, "ChildContent", new RenderFragment(item =>
                {
                    item.OpenComponent<PrimaryButtonSearch>(0);
                    // Runs the view model's search with this as the receiver, so the component
                    // re-renders after the search finishes. That render also re-renders the child
                    // component that reads the same view model.
                    item.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, () => _userPageViewModel.SearchUsers()));
                    item.AddComponentParameter(2, "ButtonText", localizer.Keys["Common:Search"]);
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a labelled text field bound to one search criterion.
        /// </summary>
        private void RenderSearchField(RenderTreeBuilder builder, int sequence, string labelKey, string value, Action<string> setValue)
        {
            // The region gives the inner numbers 0 to 3 their own scope, so several calls from the
            // same grid can reuse them without clashing.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "sm", 3);
            builder.AddAttribute(3, "ChildContent", new RenderFragment(item =>
            {
                item.OpenElement(0, "div");
                item.AddAttribute(1, "class", "allLabels employeeSettingsTitleCss");
                item.AddContent(2, localizer.Keys[labelKey]);
                item.CloseElement();

                item.OpenComponent<MudTextField<string>>(3);
                item.AddComponentParameter(4, "Clearable", true);
                // The shown text is the value captured when the form rendered. Edits go back
                // through setValue into SearchUser, and the re-render caused by the callback's
                // receiver shows the stored value.
                item.AddComponentParameter(5, "Value", value);
                item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the user status filter.
        /// </summary>
        private void RenderStatusSelect(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "allLabels employeeSettingsTitleCss");
            builder.AddContent(2, localizer.Keys["UsersPage:UserStatus"]);
            builder.CloseElement();

            builder.OpenComponent<MudSelect<int>>(3);
            // Code 0 stands for no status filter and displays as empty text. Any other code is
            // cast to Enums.Status, and its name is appended to Status: to form the localization
            // key.
            builder.AddComponentParameter(4, "ToStringFunc", new Func<int, string>(st =>
                st != 0 ? localizer.Keys["Status:" + ((Enums.Status)st).ToString()] : string.Empty));
            builder.AddComponentParameter(5, "Clearable", true);
            builder.AddComponentParameter(6, "Value", _userPageViewModel.SearchUser.UserStatusCode);
            // UserStatusCode holds the int code. Clearing the select sets it back to the int
            // default 0, which the ToStringFunc above shows as empty.
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _userPageViewModel.SearchUser.UserStatusCode = value));
            builder.AddAttribute(8, "ChildContent", new RenderFragment(select =>
            {
                // Enum.GetValues returns the members in ascending order of their values. Every
                // member except Deleted becomes an option whose value is its int code and whose
                // text is looked up under Status: plus its name.
                foreach (Enums.Status status in Enum.GetValues(typeof(Enums.Status)))
                {
                    if (status != Enums.Status.Deleted)
                    {
                        select.OpenComponent<MudSelectItem<int>>(0);
                        select.AddComponentParameter(1, "Value", (int)status);
                        select.AddAttribute(2, "ChildContent", new RenderFragment(option => option.AddContent(0, localizer.Keys["Status:" + status.ToString()])));
                        select.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }
    }
}
