/*
 * A MudBlazor dialog for editing one user's names, email, job title, phone numbers and, for
 * profile admins, role group. On start it keeps a copy of the names, email and group codes, then
 * loads the organization's customer user groups and turns off the loading spinner. The rendered
 * fields write straight into selectedUser, so edits change the caller's object in place. Cancel
 * puts the copied fields back and cancels the dialog. Edit checks the admin-role rules against the
 * copy, may ask for confirmation, sends a patch built from selectedUser, then saves the group,
 * closes the dialog, and logs out when an admin is added in the logged user's own organization.
 */
using AKSoftware.Localization.MultiLanguages.Blazor;
using AKSoftware.Localization.MultiLanguages;
using static VeldaBex.Common.Utilities.Enums.Enums;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using MudBlazor;
using SDK.Interfaces.Organization;
using SDK.Interfaces.User;
using VeldaBex.Portal.Components.Buttons;

namespace VeldaBex.Portal.Components.PopUp
{
    public class UserEditComponent : ComponentBase
    {
        /// <summary>
        /// CSS classes given to every field label, both in the text fields and above the role
        /// select.
        /// </summary>
        private const string LabelCss = "allLabels employeeSettingsTitleCss";
        /// <summary>
        /// SVG path markup passed to the Update button as its StartIcon.
        /// </summary>
        private const string SaveIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>";

        /// <summary>
        /// Cascaded by the MudBlazor dialog host; Cancel and a successful Edit end the dialog
        /// through it.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        /// <summary>
        /// Read for IsProfileAdmin, which shows the role select, and for OrganizationId, which
        /// decides whether a new admin forces a logout.
        /// </summary>
        [Parameter]
        public UserDto LoggedUser { get; set; }
        /// <summary>
        /// The user being edited, bound directly to the fields. It must be non-null with a non-null
        /// Address, because rendering reads Address.Phone1 and Address.Phone2.
        /// </summary>
        [Parameter]
        public MiniViewUserDto selectedUser { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IOrganizationService OrganizationService { get; set; }
        [Inject]
        private IUserService UserService { get; set; }
        [Inject]
        private ILanguageContainerService localizer { get; set; }
        /// <summary>
        /// The patch sent to the user service; FillPatchUserDto replaces it on each save.
        /// </summary>
        PatchUserDto _userUpdate { get; set; } = new PatchUserDto();
        /// <summary>
        /// Groups offered in the role select; it stays empty until OnInitializedAsync loads them.
        /// </summary>
        List<CustomerUserGroupDto> _customerUserGroups { get; set; } = new List<CustomerUserGroupDto>();
        private CustomerUserGroupDto _currentCustomerUserGroup { get; set; } = new CustomerUserGroupDto();
        /// <summary>
        /// Starts true, so the content shows a spinner instead of the fields until the groups have
        /// loaded.
        /// </summary>
        private bool _loading = true;
        /// <summary>
        /// True while a save is running: it hides Cancel, disables Update and switches the Update
        /// label to a progress spinner.
        /// </summary>
        private bool _processing = false;
        /// <summary>
        /// Set only when a non-admin is being given an admin group and the user confirmed the
        /// warning.
        /// </summary>
        private bool _changeCompanyAdmin = false;
        /// <summary>
        /// Snapshot of the fields that Cancel can restore and that Edit compares the new role
        /// against.
        /// </summary>
        MiniViewUserDto userBackUp = new MiniViewUserDto();
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);

            // The strings are copied, and the group gets a fresh DTO holding only its two codes.
            // The role select replaces selectedUser.UserGroup with another object rather than
            // changing it, so this snapshot keeps the group the user had when the dialog opened.
            userBackUp = new MiniViewUserDto();
            userBackUp.FirstName = selectedUser.FirstName;
            userBackUp.LastName = selectedUser.LastName;
            userBackUp.Email = selectedUser.Email;
            if (selectedUser.UserGroup != null)
            {
                userBackUp.UserGroup = new CustomerUserGroupDto();
                userBackUp.UserGroup.SystemCode = selectedUser.UserGroup.SystemCode;
                userBackUp.UserGroup.CustomerUserGroupCode = selectedUser.UserGroup.CustomerUserGroupCode;
            }

            // Groups are fetched for the edited user's organization, not the logged user's.
            _customerUserGroups = await UserService.GetCustomerUserGroups(selectedUser.OrganizationId);

            _loading = false;

            base.OnInitializedAsync();
        }

        public void Cancel()
        {
            // Only names, email and group are restored; Username, JobTitle and phone numbers typed
            // in the dialog stay on selectedUser.
            selectedUser.FirstName = userBackUp.FirstName;
            selectedUser.LastName = userBackUp.LastName;
            selectedUser.Email = userBackUp.Email;
            // The group is restored only when selectedUser currently has one. After the
            // assignment, selectedUser.UserGroup and userBackUp.UserGroup are the same object,
            // which holds only the two codes.
            if (selectedUser.UserGroup != null)
            {
                selectedUser.UserGroup = userBackUp.UserGroup;
                if (userBackUp.UserGroup != null)
                {
                    selectedUser.UserGroup.SystemCode = userBackUp.UserGroup.SystemCode;
                    selectedUser.UserGroup.CustomerUserGroupCode = userBackUp.UserGroup.CustomerUserGroupCode;
                }
            }

            MudDialog.Cancel();
        }

        public async Task Edit()
        {
            // When the user had no group at open, the snapshot takes the currently selected group
            // object, so the checks below compare against that group.
            if (userBackUp.UserGroup == null)
            {
                userBackUp.UserGroup = selectedUser.UserGroup;
            }
            // An admin cannot be moved out of the admin role here. For example, if the snapshot is
            // AccessAdmin and the select now holds another code, an error is shown and nothing is
            // saved.
            if (userBackUp.UserGroup?.SystemCode == nameof(CustomerUserGroup.AccessAdmin)
                || userBackUp.UserGroup?.SystemCode == nameof(CustomerUserGroup.ACL_CP_SHARING_ADMIN))
            {
                if (selectedUser.UserGroup.SystemCode != userBackUp.UserGroup.SystemCode)
                {
                    Snackbar.Add(localizer.Keys["Common:ActionFailedAdminNeeded"], Severity.Error);
                    return;
                }
            }
            // Reset before the checks, so only the current attempt can set it.
            _changeCompanyAdmin = false;
            // Moving from a non-admin group, or from no group, to AccessAdmin or
            // ACL_CP_SHARING_ADMIN needs confirmation first.
            if (userBackUp.UserGroup?.SystemCode != nameof(CustomerUserGroup.AccessAdmin)
                && userBackUp.UserGroup?.SystemCode != nameof(CustomerUserGroup.ACL_CP_SHARING_ADMIN))
            {
                if (selectedUser.UserGroup?.SystemCode == nameof(CustomerUserGroup.AccessAdmin)
                    || selectedUser.UserGroup?.SystemCode == nameof(CustomerUserGroup.ACL_CP_SHARING_ADMIN))
                {
                    //Open a confirmation pop up to check
                    var parameters = new DialogParameters();
                    parameters.Add("ContentText", localizer.Keys["Common:ChangeAdminText"]);
                    var options = new DialogOptions { MaxWidth = MaxWidth.Medium };
                    // The warning dialog's Result is awaited. Canceling returns before _processing
                    // is set, so the form stays editable.
                    var warningDialog = DialogService.Show<WarningPopUpComponent>("", parameters, options);
                    var confirmResult = await warningDialog.Result;
                    if (confirmResult.Canceled)
                    {
                        return;
                    }
                    // The flag is worked out anew on each Save, so a retry with another role
                    // does not take the logout path.
                    _changeCompanyAdmin = true;
                }
            }
            // The re-render happens before the service calls, so Cancel disappears and the spinner
            // shows while they run.
            _processing = true;
            StateHasChanged();

            // The patch object is filled anew on every save attempt, so no value set on an
            // earlier attempt carries over.
            _userUpdate = await FillPatchUserDto();

            // The selected group's SystemCode goes with the patch, or null when no group is
            // chosen. On failure, the group save below is skipped.
            bool response = await UserService.UpdateUserNewAsync(selectedUser.Id, selectedUser.UserGroup?.SystemCode, _userUpdate);

            _processing = false;
            StateHasChanged();

            if (!response)
            {
                Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
                return;
            }

            // At this point response is true. With no group selected, result stays true and no
            // group save is made.
            bool result = response;
            if ((selectedUser.UserGroup is not null) && response == true)
            {
                result = await UserService.SaveCustomerUserGroup(selectedUser.Id, selectedUser.UserGroup.SystemCode);
            }

            // Success needs both the user update and, when a group is set, the group save.
            if (result)
            {
                Snackbar.Add(localizer.Keys["Common:SaveSuccess"], Severity.Success);
                MudDialog.Close();
                // The logout waits for the update and the role save to succeed.
                if (_changeCompanyAdmin)
                {
                    //If the selected user belongs to the logged user's organization, the current user is logged out
                    if (selectedUser.OrganizationId == LoggedUser.OrganizationId)
                    {
                        //Redirect to login
                        NavigationManager.NavigateToLogout("authentication/logout");
                    }
                    else
                    {
                        // When the user is in another organization, the current session stays and
                        // only a re-render is asked for.
                        StateHasChanged();
                    }
                }
            }
            else
            {
                Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
            }
        }

        /// <summary>
        /// Copies the editable and identifying fields from selectedUser onto a new patch object.
        /// </summary>
        private async Task<PatchUserDto> FillPatchUserDto()
        {
            // The field is set as well as returned, so _userUpdate and the return value are the
            // same new object.
            _userUpdate = new PatchUserDto();
            _userUpdate.Address = selectedUser.Address;
            _userUpdate.Username = selectedUser.Username;
            _userUpdate.CcmUsername = selectedUser.CcmUsername;
            _userUpdate.FirstName = selectedUser.FirstName;
            _userUpdate.LastName = selectedUser.LastName;
            _userUpdate.UserId = selectedUser.UserId;
            _userUpdate.Email = selectedUser.Email;
            _userUpdate.OrganizationId = selectedUser.OrganizationId;
            // OrgId is filled from OrganizationName, while OrganizationId carries the id.
            _userUpdate.OrgId = selectedUser.OrganizationName;
            _userUpdate.JobTitle = selectedUser.JobTitle;
            // IsProfileAdmin is only ever set to true here. If the user is not in an admin group,
            // the flag keeps the new patch's default.
            if (selectedUser.UserGroup != null)
            {
                // For example, a user whose selected group is ACL_CP_SHARING_ADMIN is sent with
                // IsProfileAdmin true.
                if (selectedUser.UserGroup.SystemCode == nameof(CustomerUserGroup.AccessAdmin)
                    || selectedUser.UserGroup.SystemCode == nameof(CustomerUserGroup.ACL_CP_SHARING_ADMIN))
                {
                    _userUpdate.IsProfileAdmin = true;
                }
            }

            return _userUpdate;
        }

        /// <summary>
        /// A divider sits above the dialog. The dialog's content and action areas come from the two
        /// render methods passed as fragments. The sequence numbers are fixed per call site so
        /// Blazor can diff each render against the last.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDivider>(0);
            builder.CloseComponent();
            builder.OpenComponent<MudDialog>(1);
            builder.AddAttribute(2, "Style", "width:85%; border-radius: 8px;");
            builder.AddAttribute(3, "DialogContent", (RenderFragment)RenderDialogContent);
            builder.AddAttribute(4, "DialogActions", (RenderFragment)RenderDialogActions);
            builder.CloseComponent();
        }

        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenComponent<MudContainer>(1);
            builder.AddAttribute(2, "Style", "padding-top:30px; overflow-x:hidden; height:300px;");
            // The fragment reads _loading on each render, so the spinner gives way to the grid
            // once OnInitializedAsync clears the flag.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(containerBuilder =>
            {
                if (_loading)
                {
                    containerBuilder.OpenComponent<LoadingSpinner.LoadingSpinner>(0);
                    containerBuilder.CloseComponent();
                    return;
                }

                containerBuilder.OpenComponent<MudGrid>(1);
                containerBuilder.AddAttribute(2, "Spacing", 3);
                containerBuilder.AddAttribute(3, "ChildContent", (RenderFragment)RenderUserFields);
                containerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Fields render in a fixed order. The username is disabled, the job title has no required
        /// mark, and the role select appears only for a profile admin. Sequence numbers stay the
        /// same whether or not the role select is emitted.
        /// </summary>
        private void RenderUserFields(RenderTreeBuilder builder)
        {
            builder.AddContent(0, TextFieldItem("UsersPage:FirstName", "*", selectedUser.FirstName, value => selectedUser.FirstName = value));
            builder.AddContent(1, TextFieldItem("UsersPage:LastName", "*", selectedUser.LastName, value => selectedUser.LastName = value));
            builder.AddContent(2, TextFieldItem("UsersPage:UserName", "*", selectedUser.Username, value => selectedUser.Username = value, true));
            builder.AddContent(3, TextFieldItem("UsersPage:Email", "*", selectedUser.Email, value => selectedUser.Email = value));
            builder.AddContent(4, TextFieldItem("UsersPage:JobTitle", string.Empty, selectedUser.JobTitle, value => selectedUser.JobTitle = value));
            if (LoggedUser.IsProfileAdmin)
            {
                builder.AddContent(5, (RenderFragment)RenderRoleSelect);
            }
            // Both phone fields share the PhoneNumber label and are told apart by the suffix,
            // giving labels ending in 1* and 2*.
            builder.AddContent(6, TextFieldItem("UsersPage:PhoneNumber", "1*", selectedUser.Address.Phone1, value => selectedUser.Address.Phone1 = value));
            builder.AddContent(7, TextFieldItem("UsersPage:PhoneNumber", "2*", selectedUser.Address.Phone2, value => selectedUser.Address.Phone2 = value));
        }

        /// <summary>
        /// Builds one labeled text field in a grid cell. The cell takes 12 columns on extra-small
        /// screens and 4 (a third) from small up. The label is the localized key followed by the
        /// suffix.
        /// </summary>
        private RenderFragment TextFieldItem(string labelKey, string labelSuffix, string value, Action<string> setValue, bool disabled = false) => builder =>
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", 4);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(0, "div");
                itemBuilder.AddAttribute(1, "class", LabelCss);
                itemBuilder.AddContent(2, localizer.Keys[labelKey]);
                itemBuilder.AddContent(3, labelSuffix);
                itemBuilder.CloseElement();

                itemBuilder.OpenComponent<MudTextField<string>>(4);
                itemBuilder.AddAttribute(5, "FullWidth", true);
                // Disabled is added only when true, so enabled fields leave the attribute at its
                // default.
                if (disabled)
                {
                    itemBuilder.AddAttribute(6, "Disabled", true);
                }
                // The value is passed in at render time, and edits flow back through setValue.
                // Creating the callback with this as receiver makes the component re-render after
                // each change.
                itemBuilder.AddAttribute(7, "Value", value);
                itemBuilder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Role picker. Both the chosen value and the options are shown as the localized text for
        /// "CustomerUserGroup:" plus the group's SystemCode. A null group shows as an empty string.
        /// </summary>
        private void RenderRoleSelect(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", 4);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(0, "div");
                itemBuilder.AddAttribute(1, "class", LabelCss);
                itemBuilder.AddContent(2, localizer.Keys["UsersPage:Role"]);
                itemBuilder.CloseElement();

                itemBuilder.OpenComponent<MudSelect<CustomerUserGroupDto>>(3);
                itemBuilder.AddAttribute(4, "ToStringFunc", new Func<CustomerUserGroupDto, string>(cug => cug == null ? string.Empty : localizer.Keys["CustomerUserGroup:" + cug.SystemCode]));
                // The initial value is selectedUser's own group object, which may not be one of
                // the objects in _customerUserGroups.
                itemBuilder.AddAttribute(5, "Value", selectedUser.UserGroup);
                // A choice replaces selectedUser.UserGroup with the chosen list object. The Edit
                // checks and the saved SystemCode then come from that object.
                itemBuilder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<CustomerUserGroupDto>(this, group => selectedUser.UserGroup = group));
                itemBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(selectBuilder =>
                {
                    // One option per loaded group; an empty list gives a select with no options.
                    foreach (var userGroup in _customerUserGroups)
                    {
                        selectBuilder.OpenComponent<MudSelectItem<CustomerUserGroupDto>>(0);
                        selectBuilder.AddAttribute(1, "Value", userGroup);
                        selectBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(optionBuilder =>
                            optionBuilder.AddContent(0, localizer.Keys["CustomerUserGroup:" + userGroup.SystemCode])));
                        selectBuilder.CloseComponent();
                    }
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The action area is a full-width stack: a divider above a row that puts Cancel and Update
        /// at opposite ends.
        /// </summary>
        private void RenderDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Spacing", 0);
            builder.AddAttribute(2, "Class", "w-100");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.OpenComponent<MudDivider>(0);
                stackBuilder.CloseComponent();

                stackBuilder.OpenComponent<MudStack>(1);
                stackBuilder.AddAttribute(2, "Style", "padding: 24px 32px; width:100%;");
                stackBuilder.AddAttribute(3, "Spacing", 3);
                stackBuilder.AddAttribute(4, "Justify", Justify.SpaceBetween);
                stackBuilder.AddAttribute(5, "AlignItems", AlignItems.Center);
                stackBuilder.AddAttribute(6, "Row", true);
                stackBuilder.AddAttribute(7, "ChildContent", (RenderFragment)RenderActionButtons);
                stackBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderActionButtons(RenderTreeBuilder builder)
        {
            // Cancel is not rendered at all while saving, so the snapshot cannot be restored
            // halfway through a save.
            if (!_processing)
            {
                builder.OpenComponent<NewBackAndCancelButton>(0);
                builder.AddAttribute(1, "ButtonText", localizer.Keys["Common:Cancel"]);
                builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create(this, Cancel));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudItem>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudButton>(0);
                itemBuilder.AddAttribute(1, "Style", "width:290px;");
                // Disabled while saving, so the button cannot start a second save.
                itemBuilder.AddAttribute(2, "Disabled", _processing);
                itemBuilder.AddAttribute(3, "Class", "defaultButtonsCss");
                itemBuilder.AddAttribute(4, "StartIcon", SaveIcon);
                itemBuilder.AddAttribute(5, "Variant", Variant.Filled);
                itemBuilder.AddAttribute(6, "DropShadow", false);
                itemBuilder.AddAttribute(7, "Color", Color.Primary);
                // Edit is async, and the EventCallback awaits it and re-renders when it finishes.
                itemBuilder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Edit));
                itemBuilder.AddAttribute(9, "ChildContent", (RenderFragment)RenderUpdateButtonContent);
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderUpdateButtonContent(RenderTreeBuilder builder)
        {
            // While saving, the label is a small spinner with the Processing text; otherwise it is
            // the Update text. Each branch uses its own sequence numbers.
            if (_processing)
            {
                builder.OpenComponent<MudProgressCircular>(0);
                builder.AddAttribute(1, "Class", "ms-n1");
                builder.AddAttribute(2, "Size", Size.Small);
                builder.AddAttribute(3, "Indeterminate", true);
                builder.CloseComponent();

                builder.OpenComponent<MudText>(4);
                builder.AddAttribute(5, "Class", "ms-2");
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, localizer.Keys["Wizard:Processing"])));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudText>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, localizer.Keys["Common:Update"])));
            builder.CloseComponent();
        }
    }
}
