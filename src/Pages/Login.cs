/*
 * Renders the public landing page at the site root. While data loads it shows only a spinner. Once
 * loaded it shows a two-column grid: on the left the logo, a localized title and subtitle, and
 * register and log-in buttons; on the right the newest public announcement. OnInitializedAsync
 * fills the shared fields _ancoredTitleText, _infoNewsAnnoucements and _annoucementThisMonthCount,
 * then clears _loading and re-renders, and the Build methods only read those fields. If no
 * anchored title is configured, announcements are never fetched, so the right column stays empty
 * and the left shows blank title text. The two buttons hand control to the registration route or
 * to the authentication sign-in flow.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Interfaces.Helpers;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.Card;
using VeldaBex.Portal.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Customer;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;

namespace VeldaBex.Portal.Pages
{
    /// <summary>
    /// NoLayout keeps the app shell away from this page, so the page renders the cascaded logo
    /// itself in the left column.
    /// </summary>
    [Layout(typeof(NoLayout))]
    [Route("/")]
    public class Login : ComponentBase
    {
        [Inject]
        private ISettingsService SettingService { get; set; } = null!;
        [Inject]
        private ICustomerService CustomerService { get; set; } = null!;
        [Inject]
        private ILocalStorageService LocalStorageService { get; set; } = null!;
        [Inject]
        private IMySessionStorageService SessionStorageService { get; set; } = null!;
        [Inject]
        private IUserService UserService { get; set; } = null!;
        [Inject]
        private IJSRuntime jsRuntime { get; set; } = null!;
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        private ILanguageContainerService localizer { get; set; } = null!;

        /// <summary>
        /// Used as the logo img src; with no cascaded value it stays empty and the img gets an
        /// empty src.
        /// </summary>
        [CascadingParameter(Name = "LogoImageIcon")]
        protected string LogoImageIcon { get; set; } = string.Empty;
        [Parameter]
        public string? _userId { get; set; } = string.Empty;
        /// <summary>
        /// Starts true so that the first render shows only the spinner, because Blazor renders
        /// while OnInitializedAsync is still awaiting the settings service.
        /// </summary>
        bool _loading = true;
        //SDK
        private UserDto _user = new UserDto();
        private List<CustomerDto> _customer = new List<CustomerDto>();
        private List<CustomersThemeDto> _customerTheme = new List<CustomersThemeDto>();
        /// <summary>
        /// After initialization this holds the public announcements sorted newest first; only the
        /// first one is ever shown.
        /// </summary>
        private List<InfoNewAdminDto> _infoNewsAnnoucements { get; set; } = new List<InfoNewAdminDto>();
        /// <summary>
        /// Number of announcements created less than 30 days before initialization; it stays 0 when
        /// the anchored title is missing.
        /// </summary>
        private int _annoucementThisMonthCount { get; set; }
        /// <summary>
        /// Replaced by the fetch result in OnInitializedAsync; null or an Id of 0 means no anchored
        /// title, which skips the title text and the announcement fetch.
        /// </summary>
        private InfoNewAdminDto? _ancoredTitleText { get; set; } = new InfoNewAdminDto();

        /// <summary>
        /// Sequence numbers are fixed literals so that Blazor's diff can match frames between
        /// renders; each nested RenderFragment starts its own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_loading)
            {
                // Returning here renders nothing else, so none of the grid methods runs until
                // loading has finished.
                builder.OpenComponent<Components.LoadingSpinner.LoadingSpinner>(0);
                builder.CloseComponent();
                return;
            }

            // Parent container
            builder.OpenComponent<MudContainer>(1);
            builder.AddComponentParameter(2, "Style", "text-align:left; padding-top:20px !important ;margin-top:0px !important");
            builder.AddComponentParameter(3, "MaxWidth", MaxWidth.Large);
            builder.AddComponentParameter(4, "Class", "mudContainerPortal");
            // Child content is passed as a RenderFragment delegate, so BuildMainGrid runs when
            // MudContainer renders its content, not at this point.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildMainGrid);
            builder.CloseComponent();
        }

        // Main container to the left and right container.
        private void BuildMainGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Spacing", 10);
            builder.AddComponentParameter(2, "Justify", Justify.Center);
            builder.AddComponentParameter(3, "Class", "");
            builder.AddComponentParameter(4, "Style", "min-height: fit-content; padding-top:40px !important");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(6);
                // md 6 and xs 12 put the two items side by side from medium width up and stack
                // them full width on small screens.
                gridBuilder.AddComponentParameter(7, "md", 6);
                gridBuilder.AddComponentParameter(8, "xs", 12);
                gridBuilder.AddComponentParameter(9, "Style", "padding-bottom:20px; padding-top:0px !important; margin-top:0px !important");
                gridBuilder.AddAttribute(10, "ChildContent", (RenderFragment)BuildLeftItem);
                gridBuilder.CloseComponent();

                // Right container
                gridBuilder.OpenComponent<MudItem>(11);
                gridBuilder.AddComponentParameter(12, "md", 6);
                gridBuilder.AddComponentParameter(13, "xs", 12);
                gridBuilder.AddComponentParameter(14, "Style", "padding-bottom:20px; padding-top:0px !important; margin-top:0px !important");
                // Only the right item fades in; the left content uses its own slide-right classes
                // instead.
                gridBuilder.AddComponentParameter(15, "Class", "ct-animate-fadein");
                gridBuilder.AddAttribute(16, "ChildContent", (RenderFragment)BuildRightItem);
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Chooses the anchored title's localization for the current UI language and passes its
        /// Subject and Body down as title and subtitle.
        /// </summary>
        private void BuildLeftItem(RenderTreeBuilder builder)
        {
            //Default initilized value
            string loginTitle = string.Empty;
            string loginSubTitle = string.Empty;
            if (_ancoredTitleText is not null && _ancoredTitleText.Id != 0)
            {
                //Get language.
                var localizationEntity = _ancoredTitleText!.Localizations.Where(l => l.Language.Code == localizer.CurrentCulture.Name.Split('-')[0]).FirstOrDefault();
                if (localizationEntity != null)
                {
                    loginTitle = localizationEntity.Subject;
                    loginSubTitle = localizationEntity.Body;
                }
            }

            builder.OpenComponent<MudStack>(0);
            // The lambda captures the two local strings, so BuildLoginStack receives the values
            // chosen in this render.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(stackBuilder => BuildLoginStack(stackBuilder, loginTitle, loginSubTitle)));
            builder.CloseComponent();
        }

        /// <summary>
        /// The first div holds the logo and title and is closed before the second div opens. That
        /// second div holds the subtitle and the buttons, so the two blocks are siblings, not
        /// nested.
        /// </summary>
        private void BuildLoginStack(RenderTreeBuilder builder, string loginTitle, string loginSubTitle)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "text-align:left; padding-top:0px !important ;margin-top:0px !important");
            builder.AddAttribute(2, "class", "ct-slide-right");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "text-align:left; padding-top: 10px !important; margin-top:0px !important; padding-left:0px;");
            builder.AddAttribute(5, "class", "HeadetLogoTextLogin");
            builder.OpenElement(6, "img");
            builder.AddAttribute(7, "src", LogoImageIcon);
            builder.AddAttribute(8, "style", "max-width:131px;");
            builder.CloseElement();
            builder.CloseElement();

            // Header text
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "style", "text-align:left; padding-top:10px !important ;margin-top:0px !important");
            builder.AddAttribute(11, "class", "row");
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "style", "text-align:left;");
            builder.AddAttribute(14, "class", "loginPagePortalText");
            builder.AddContent(15, loginTitle);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // Next paragraph
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "style", "text-align:left;");

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "style", "text-align:left;");
            builder.AddAttribute(20, "class", "row ct-slide-right");
            builder.OpenElement(21, "span");
            builder.AddAttribute(22, "style", "text-align:left; margin-top:0px !important");
            builder.AddAttribute(23, "class", "aftershiftManagementtext2");
            builder.OpenComponent<MudText>(24);
            // The cast to MarkupString inserts Body as raw HTML instead of escaped text, so any
            // markup stored in the localization is rendered.
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, (MarkupString)loginSubTitle)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<MudGrid>(26);
            builder.AddComponentParameter(27, "Spacing", 2);
            builder.AddComponentParameter(28, "Class", "ct-animate-fadein");
            builder.AddAttribute(29, "ChildContent", (RenderFragment)BuildButtons);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            // sm 6 and xs 12 place the two buttons side by side from small width up and stack them
            // on extra-small screens.
            builder.AddComponentParameter(1, "sm", 6);
            builder.AddComponentParameter(2, "xs", 12);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<NewBackAndCancelButton>(0);
                // Creating the callback with this as receiver makes the component re-render after
                // the handler runs.
                itemBuilder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, NewOrganization));
                itemBuilder.AddComponentParameter(2, "ButtonText", localizer.Keys["Login:RegisterPrompt"]);
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "sm", 6);
            builder.AddComponentParameter(6, "xs", 12);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<PrimaryButton>(0);
                itemBuilder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, LogIn));
                itemBuilder.AddComponentParameter(2, "ButtonText", localizer.Keys["Login:LoginPrompt"]);
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildRightItem(RenderTreeBuilder builder)
        {
            // An empty list renders nothing. That happens both when no public news exists and when
            // initialization stopped early for a missing anchored title.
            if (_infoNewsAnnoucements.Count > 0)
            {
                builder.OpenComponent<CardInfoNewsLogin>(0);
                builder.AddComponentParameter(1, "HeaderText", localizer.Keys["Index:Announcements"]);
                // The list is sorted newest first, so Take(1) passes only the latest announcement.
                // The count passed next is a separate figure covering the last 30 days.
                builder.AddComponentParameter(2, "OrgNews", _infoNewsAnnoucements.Take(1).ToList());
                builder.AddComponentParameter(3, "AnnoucementCount", _annoucementThisMonthCount);
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            _loading = true;
            // Registers the component with the localizer so that a language change re-renders it
            // with the new keys and localization.
            localizer.InitLocalizedComponent(this);
            // CancellationToken.None means the request is not cancelled if the user leaves the
            // page before it completes.
            _ancoredTitleText = await SettingService.GetAncoredTitleText(CancellationToken.None);
            // The early exit leaves the announcement list empty and the count at 0, but still
            // clears _loading so the left column renders.
            if (_ancoredTitleText is null || _ancoredTitleText.Id == 0){
                _loading =false;
                StateHasChanged();
                return;
            }
            _infoNewsAnnoucements = await SettingService.GetInfoPublicNewsAsync(CancellationToken.None);
            // Newest first, which BuildRightItem relies on when it takes the first item.
            _infoNewsAnnoucements = _infoNewsAnnoucements.OrderByDescending(a => a.CreatedAt).ToList();
            //Count the annoucements created within the last 30 days.
            _annoucementThisMonthCount = _infoNewsAnnoucements.Select(an => DateTime.UtcNow - an.CreatedAt).Where(t => t.TotalDays < 30.00).Count();

            _loading = false;
            StateHasChanged();

        }


        private void LogIn()
        {
            // After a successful sign-in, the authentication flow returns the user to /dashboard
            // instead of back to this page.
            var interactiveRequestOptions = new InteractiveRequestOptions
                {
                    Interaction = InteractionType.SignIn,
                    ReturnUrl = "/dashboard",
                };
            // The path must match the route of the app's authentication page, which starts the
            // interactive sign-in with these options.
            NavigationManager.NavigateToLogin("authentication/login", interactiveRequestOptions);
        }

        private void NewOrganization()
        {

            // forceLoad false keeps this a client-side route change without a page reload, and
            // replace false adds a history entry so Back returns here.
            NavigationManager.NavigateTo("/registration", false, false);
        }
    }
}
