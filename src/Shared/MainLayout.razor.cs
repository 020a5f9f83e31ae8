/*
 * Builds the layout's render tree by hand. It places the theme and popover providers first, then a
 * "User" cascading value that wraps the dialog and snackbar providers and a "SpinnerImageIcon"
 * value. Inside these it shows a spinner while loading, the app bar, page and footer once a user
 * is known, and otherwise nothing but RedirectToLogin. OnInitializedAsync creates the view model,
 * awaits the authentication state and, only for an authenticated user, runs InitializeLayout,
 * which supplies what the tree reads. After that it clears _loading. A missing access token sends
 * the browser to sign in and leaves _loading true.
 */
using System.Reflection;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Services.Common;
using Application.ViewModels.LayoutViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Customer;
using SDK.Interfaces.Messages;
using SDK.Interfaces.User;
using VeldaBex.Portal.Components.Error;
using VeldaBex.Portal.Components.Header_Footer;
using VeldaBex.Portal.Components.NavigationMenu;
using VeldaBex.Portal.Components.User;
using VeldaBex.Portal.Pages.Features;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.Portal.Shared
{
    /// <summary>
    /// Frame of the signed-in pages: an app bar with the customer's logo, the staff or supplier
    /// menu, the language picker and the user menu, and the page inside an error boundary. Pages
    /// read the signed-in user from the cascading value "User", so Body waits until it is loaded.
    /// </summary>
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Supplies every image, colour, counter and the user that the render tree reads. It is
        /// created in OnInitializedAsync.
        /// </summary>
        public LayoutViewModel LayoutViewModel { get; set; }

        [CascadingParameter] private Task<AuthenticationState> AuthenticationState { get; set; }

        [Inject] private ApiOptions _ApiOptions { get; set; }
        [Inject] private IAttachmentService AttachmentService { get; set; }
        [Inject] private ICustomerService CustomerService { get; set; }
        [Inject] private IUserService UserService { get; set; }
        [Inject] private IMessagesService MessagesService { get; set; }
        [Inject] private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Only the last line of OnInitializedAsync clears this, and the token-redirect path
        /// returns before reaching it.
        /// </summary>
        private bool _loading = true;
        /// <summary>
        /// Set by the reference capture on the error boundary and passed to ErrorComponent, which
        /// therefore gets the boundary that shows it.
        /// </summary>
        private ErrorBoundary _boundary;
        /// <summary>
        /// Read once for the type from the assembly version. An assembly without a version gives an
        /// empty string in the footer.
        /// </summary>
        private static readonly string _version = typeof(MainLayout).Assembly.GetName().Version?.ToString() ?? string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(1);
            builder.CloseComponent();
            // Read again on every render, so a user the view model gains later shows on the next
            // render.
            var user = LayoutViewModel.User;
            // The redirect waits until loading is over, so a user who is still being loaded is not
            // sent to sign in.
            if (!_loading && user is null)
            {
                builder.OpenComponent<RedirectToLogin>(2);
                builder.CloseComponent();
            }
            // Dialogs sit inside the "User" value, as some of them read it.
            builder.OpenComponent<CascadingValue<UserDto>>(3);
            builder.AddComponentParameter(4, "Name", "User");
            builder.AddComponentParameter(5, "Value", user);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudDialogProvider>(7);
                content.CloseComponent();
                content.OpenComponent<MudSnackbarProvider>(8);
                content.CloseComponent();
                content.OpenComponent<CascadingValue<string>>(9);
                content.AddComponentParameter(10, "Name", "SpinnerImageIcon");
                content.AddComponentParameter(11, "Value", LayoutViewModel.SpinnerImage);
                content.AddComponentParameter(12, "ChildContent", (RenderFragment)(spinnerContent =>
                {
                    // When loading is over and there is no user, this branch renders nothing, and
                    // the redirect above does the work.
                    if (_loading)
                    {
                        spinnerContent.OpenComponent<Components.LoadingSpinner.LoadingSpinner>(13);
                        spinnerContent.CloseComponent();
                    }
                    else if (user is not null)
                    {
                        spinnerContent.OpenComponent<MudLayout>(14);
                        spinnerContent.AddComponentParameter(15, "ChildContent", (RenderFragment)(layout => BuildLayout(layout, user)));
                        spinnerContent.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            // The region gives the theme style its own sequence numbers, so the numbers
            // BuildThemeStyle uses cannot clash with those in this method.
            builder.OpenRegion(16);
            NoLayout.BuildThemeStyle(builder, LayoutViewModel);
            builder.CloseRegion();
        }

        /// <summary>
        /// Called only with a non-null user, as the content of MudLayout. The sequence numbers
        /// restart at 0 because each render fragment is numbered on its own.
        /// </summary>
        private void BuildLayout(RenderTreeBuilder builder, UserDto user)
        {
            builder.OpenComponent<MudAppBar>(0);
            builder.AddComponentParameter(1, "Elevation", 1);
            builder.AddComponentParameter(2, "Color", Color.Surface);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(appBar =>
            {
                appBar.OpenElement(4, "img");
                appBar.AddAttribute(5, "src", LayoutViewModel.LogoImage);
                appBar.AddAttribute(6, "style", "max-height:40px; margin-right:24px;");
                appBar.CloseElement();
                // IsSupplier picks the supplier menu, and everyone else gets the staff menu. Both
                // receive the same unread-message and pending-user counts.
                if (user.IsSupplier)
                {
                    appBar.OpenComponent<SupplierNavigationMenu>(7);
                    appBar.AddComponentParameter(8, "User", user);
                    appBar.AddComponentParameter(9, "unreadMessages", LayoutViewModel.UnreadMessages);
                    appBar.AddComponentParameter(10, "PendingUserCount", LayoutViewModel.PendingUserCount);
                    appBar.CloseComponent();
                }
                else
                {
                    appBar.OpenComponent<NavigationMenu>(11);
                    appBar.AddComponentParameter(12, "User", user);
                    appBar.AddComponentParameter(13, "UnreadMessages", LayoutViewModel.UnreadMessages);
                    appBar.AddComponentParameter(14, "PendingUserCount", LayoutViewModel.PendingUserCount);
                    appBar.CloseComponent();
                }
                appBar.OpenComponent<MudSpacer>(15);
                appBar.CloseComponent();
                appBar.OpenComponent<LanguageSelector>(16);
                appBar.AddComponentParameter(17, "IsMainLayout", true);
                // OnChange only calls StateHasChanged, so after a language pick this layout
                // re-renders with the new texts.
                appBar.AddComponentParameter(18, "OnChange", EventCallback.Factory.Create(this, StateHasChanged));
                appBar.CloseComponent();
                appBar.OpenComponent<UserMenuComponent>(19);
                appBar.AddComponentParameter(20, "CurrentCompany", user.OrganizationName);
                appBar.AddComponentParameter(21, "UserName", $"{user.FirstName} {user.LastName}");
                appBar.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudMainContent>(22);
            builder.AddComponentParameter(23, "Style", "padding-top:80px; padding-bottom:60px;");
            builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(main =>
            {
                main.OpenComponent<MudContainer>(25);
                main.AddComponentParameter(26, "MaxWidth", MaxWidth.ExtraLarge);
                main.AddComponentParameter(27, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<ErrorBoundary>(28);
                    // Body is the routed page. When it throws, the boundary renders ErrorContent
                    // in its place.
                    container.AddComponentParameter(29, "ChildContent", Body);
                    // ErrorComponent gets the boundary through _boundary rather than through the
                    // exception.
                    container.AddComponentParameter(30, "ErrorContent", (RenderFragment<Exception>)(exception => error =>
                    {
                        error.OpenComponent<ErrorComponent>(31);
                        error.AddComponentParameter(32, "ErrorBoundary", _boundary);
                        error.CloseComponent();
                    }));
                    // The capture runs when the boundary is created, so _boundary already points
                    // to it by the time an error is rendered.
                    container.AddComponentReferenceCapture(33, boundary => _boundary = (ErrorBoundary)boundary);
                    container.CloseComponent();
                }));
                main.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Footer>(34);
            builder.AddComponentParameter(35, "Version", _version);
            // The footer colours come from the view model, so before InitializeLayout they hold
            // whatever the view model starts with.
            builder.AddComponentParameter(36, "BackgroundColor", LayoutViewModel.BackgroundFooter);
            builder.AddComponentParameter(37, "TextColor", LayoutViewModel.TextcolorFooter);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Built before the first await, so the first render's style block can read it.
            LayoutViewModel = new LayoutViewModel(_ApiOptions, AttachmentService, CustomerService, UserService, MessagesService);
            localizer.InitLocalizedComponent(this);
            // Awaiting the cascaded task waits until authentication has been resolved.
            var state = await AuthenticationState;
            // Comparing with true treats a missing identity as signed out. Such a visitor skips
            // InitializeLayout, keeps a null user and is sent to RedirectToLogin.
            if (state.User.Identity?.IsAuthenticated == true)
            {
                try
                {
                    await LayoutViewModel.InitializeLayout();
                }
                catch (AccessTokenNotAvailableException exception)
                {
                    // Redirect sends the browser to sign in for a token. The early return keeps
                    // _loading true, so the spinner stays on screen during that navigation instead
                    // of RedirectToLogin.
                    exception.Redirect();
                    return;
                }
            }
            _loading = false;
        }
    }
}
