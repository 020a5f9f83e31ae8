/*
 * Renders a two-pane messaging screen for one party: a filterable, sortable list of incoming or
 * outgoing message headers on the left, and the selected message with its recipients and
 * attachments on the right. The markup is built by hand in BuildRenderTree, and almost all data
 * work goes to a MessagesPageViewModel created in OnInitializedAsync, which loads the lists,
 * sorts, truncates text, marks messages read and deletes them. Two master lists hold every
 * incoming and outgoing header, newest first, and _messagesToShow is a copy of one of them that
 * search, date range, sort and delete rewrite. currentDisplayMode picks which master list applies
 * and which column of the view model's sort matrix is read. Until the first after-render pass has
 * measured the window and sized the list, only a spinner renders.
 */
using Application.Services.Common;
using Application.ViewModels;
using Application.ViewModels.MessagesViewModel;
using Azure.Core;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.PopUp;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Messages;
using SDK.Interfaces.Settings;
using System.IO;
using Ganss.Xss;
using MudBlazor;
using AKSoftware.Localization.MultiLanguages.Blazor;
namespace VeldaBex.Portal.Components.Company
{
    /// <summary>
    /// Component whose whole tree is emitted from code rather than a .razor template. Every
    /// OpenComponent, OpenElement and AddAttribute call carries a literal sequence number that
    /// Blazor's diff uses to match frames between renders. Numbering restarts at 0 inside each
    /// RenderFragment lambda. When editing, keep the numbers fixed per source position and
    /// increasing within a block, and never compute them at run time.
    /// </summary>
    public class MessagesComponent : ComponentBase
    {
        /// <summary>
        /// Used in this file only as a constructor argument for the view model.
        /// </summary>
        [Inject]
        private ApiOptions ApiOptions { get; set; }




        #region [JS Interop]
        /// <summary>
        /// Calls the page-level JavaScript functions getWindowDimensions, updateUnreadMessages and
        /// downloadFileFromStream by name, so those functions must be present in the host page.
        /// </summary>
        [Inject]
        private IJSRuntime JS { get; set; }
        #endregion

        /// <summary>
        /// Forwarded to the view model constructor and not read here.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        #region [Services]

        [Inject]
        private IMessagesService MessageService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IOrganizationService OrganizationService { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        [Inject]
        private AKSoftware.Localization.MultiLanguages.ILanguageContainerService localizer { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private ISettingsService SettingsService { get; set; }

        #endregion



        #region [PROPERTIES]

        /// <summary>
        /// Dereferenced in OnInitializedAsync (IsSupplier) and in rendering (Id), so it must be
        /// cascaded before the component initializes. Comparing User.Id with partyId decides
        /// whether the viewer is looking at their own messages.
        /// </summary>
        [CascadingParameter(Name = "User")]
        protected UserDto User { get; set; }
        /// <summary>
        /// Party whose messages are shown. When it equals User.Id, opening a message marks it read,
        /// unread rows render bold, Mark all as read is offered and every organization is offered
        /// as a recipient. Otherwise only the organization with this id is offered.
        /// </summary>
        [Parameter]
        public int partyId { get; set; }
        /// <summary>
        /// When true, the page title block is omitted and larger height offsets are subtracted from
        /// the window height in OnAfterRenderAsync.
        /// </summary>
        [Parameter]
        public bool fromCompanies { get; set; }
        #endregion

        #region [VARIABLES]


        /// <summary>
        /// Local copy of the unread count. It is loaded once in OnInitializedAsync, lowered by one
        /// for each message marked read, and pushed to the page through updateUnreadMessages after
        /// each change.
        /// </summary>
        private int unreadMessages { get; set; }
        /// <summary>
        /// Written by SelectedRowClassFunc with the index of the row that matches the table's
        /// selected item.
        /// </summary>
        private int selectedRowNumber = 1;
        /// <summary>
        /// Master list of received headers, sorted newest first. Search and the Inbox tab copy from
        /// it, and it refers to the same List instance as the view model's AllIncomingMessages.
        /// </summary>
        public List<MessageHeaderDto> _allIncomingMessages { get; set; } = new();
        /// <summary>
        /// Master list of sent headers, kept the same way as the incoming one and used when the
        /// Outbox tab is active.
        /// </summary>
        public List<MessageHeaderDto> _allOutgoingMessages { get; set; } = new();
        /// <summary>
        /// Organizations offered as recipients in the compose dialog, taken from the view model's
        /// OrganizationsToShow.
        /// </summary>
        public List<ViewOrganizationDto> _allOrgs { get; set; } = new();
        public List<InfoNewAdminDto> _orgNewsToShow { get; set; } = new();
        /// <summary>
        /// Working list bound to the table. It is always a new List built from a master list, so
        /// filtering, sorting or removing rows never changes the master lists, although both hold
        /// the same header objects.
        /// </summary>
        public List<MessageHeaderDto> _messagesToShow { get; set; } = new();
        /// <summary>
        /// Header shown in the details pane. It must be the same object instance as an item of
        /// _messagesToShow, because BuildMessageRow finds the selected row with ReferenceEquals.
        /// </summary>
        public MessageHeaderDto _selectedRow { get; set; } = new();

        /// <summary>
        /// Attachments of _selectedRow. The field is reassigned from the view model's
        /// messageAttachments after every GetMessageAttachments call.
        /// </summary>
        public List<MessagesAttachmentDto> attachmentsOfMessage { get; set; } = new();
        /// <summary>
        /// A new DateRange has null Start and End, which SearchOrgMessages treats as no date
        /// filter.
        /// </summary>
        private MudBlazor.DateRange _selectedDateRange = new();

        /// <summary>
        /// Set by the component reference capture in BuildMessageList and read by
        /// SelectedRowClassFunc to learn the table's selected item.
        /// </summary>
        private MudTable<MessageHeaderDto> mudTable;
        /// <summary>
        /// Starts true and is cleared only in the first OnAfterRenderAsync. The grid heights are
        /// therefore computed before the table is first drawn.
        /// </summary>
        private bool loading = true;
        /// <summary>
        /// Search text bound to the filter field. An empty value matches every message with a
        /// subject, because IndexOf with an empty string returns 0.
        /// </summary>
        private string _searchOrgMessages = string.Empty;
        /// <summary>
        /// CSS heights as strings with a px suffix. The 300px defaults are replaced in
        /// OnAfterRenderAsync from the window height, and _gridHeight1 sizes the message table.
        /// </summary>
        public string _gridHeight1 { get; set; } = "300px";
        public string _gridHeight2 { get; set; } = "300px";
        /// <summary>
        /// Created once in OnInitializedAsync and shared with the compose dialog. It owns the
        /// message lists, the sort matrix, the attachment list and the ShowMoreFilters flag.
        /// </summary>
        MessagesViewModel.MessagesPageViewModel _messagesPageViewModel;
        /// <summary>
        /// Active tab. Cast to int, it selects the column of sortOrderMatrix, and it also decides
        /// which master list search uses and whether delete acts as recipient or sender.
        /// </summary>
        MessagesViewModel.MessagesPageViewModel.MessageDisplayMode currentDisplayMode;
        private string _deleteIcon =
            "<g clip-path=\"url(#clip0_2071_7782)\">" +
            "<path d=\"M17 6H22V8H20V21C20 21.2652 19.8946 21.5196 19.7071 21.7071C19.5196 21.8946 19.2652 22 19 22H5C4.73478 22 4.48043 21.8946 4.29289 21.7071C4.10536 21.5196 4 21.2652 4 21V8H2V6H7V3C7 2.73478 7.10536 2.48043 7.29289 2.29289C7.48043 2.10536 7.73478 2 8 2H16C16.2652 2 16.5196 2.10536 16.7071 2.29289C16.8946 2.48043 17 2.73478 17 3V6ZM18 8H6V20H18V8ZM9 11H11V17H9V11ZM13 11H15V17H13V11ZM9 4V6H15V4H9Z\"/>" +
            "</g>" +
            "<defs>" +
            "<clipPath id=\"clip0_2071_7782\">" +
            "<rect width=\"24\" height=\"24\"/>" +
            "</clipPath>" +
            "</defs>";
        /// <summary>
        /// Suffix of the localization key for the sort button label, read as "Messages:" +
        /// _buttonText. SetButtonText sets it to BySender, BySubject or ByDate.
        /// </summary>
        private string _buttonText = "Date";
        /// <summary>
        /// Replaced with the localized ShowMoreFilters text during initialization, and swapped by
        /// ToggleMoreFilters.
        /// </summary>
        private string moreFiltersButtonText = "Show more filters";
        /// <summary>
        /// Filled by the component reference capture on the date range picker, so it is only set
        /// once the extra filters have rendered.
        /// </summary>
        private MudDateRangePicker _picker;
        #endregion

        #region [ICONS]

        /// <summary>
        /// SVG path markup passed as the Icon, AdornmentIcon, StartIcon or EndIcon attribute of
        /// MudBlazor components.
        /// </summary>
        private const string InboxIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H4.99c-1.11 0-1.98.89-1.98 2L3 19c0 1.1.88 2 1.99 2H19c1.1 0 2-.9 2-2V5c0-1.11-.9-2-2-2zm0 12h-4c0 1.66-1.35 3-3 3s-3-1.34-3-3H4.99V5H19v10z\"/>";
        private const string OutboxIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H4.99c-1.11 0-1.98.9-1.98 2L3 19c0 1.1.88 2 1.99 2H19c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 12h-4c0 1.66-1.35 3-3 3s-3-1.34-3-3H4.99V5H19v10zM8 11h2v3h4v-3h2l-4-4-4 4z\"/>";
        private const string ExpandIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M7.41 8.59L12 13.17l4.59-4.58L18 10l-6 6-6-6 1.41-1.41z\"/>";
        private const string ArrowUpIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 12l1.41 1.41L11 7.83V20h2V7.83l5.58 5.59L20 12l-8-8-8 8z\"/>";
        private const string ArrowDownIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 12l-1.41-1.41L13 16.17V4h-2v12.17l-5.58-5.59L4 12l8 8 8-8z\"/>";
        private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string AttachmentIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16.5 6v11.5c0 2.21-1.79 4-4 4s-4-1.79-4-4V5c0-1.38 1.12-2.5 2.5-2.5s2.5 1.12 2.5 2.5v10.5c0 .55-.45 1-1 1s-1-.45-1-1V6H10v9.5c0 1.38 1.12 2.5 2.5 2.5s2.5-1.12 2.5-2.5V5c0-2.21-1.79-4-4-4S7 2.79 7 5v12.5c0 3.04 2.46 5.5 5.5 5.5s5.5-2.46 5.5-5.5V6h-1.5z\"/>";
        private const string MoreIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

        #endregion

        #region [RENDERING]

        /// <summary>
        /// Shows only the spinner while loading is true. Otherwise a borderless MudPaper wraps the
        /// header and the body, both emitted into the paper's child content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning early means no code below touches the view model or the grid heights
            // before the first after-render pass has set them.
            if (loading)
            {
                builder.OpenComponent<VeldaBex.Portal.Components.LoadingSpinner.LoadingSpinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudPaper>(1);
            builder.AddAttribute(2, "Class", "mudPaperIndex");
            builder.AddAttribute(3, "Elevation", 0);
            builder.AddAttribute(4, "Style", "padding-top:0px;");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(paper =>
            {
                BuildHeader(paper);
                BuildBody(paper);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps a string as a RenderFragment. AddContent with a string adds it as encoded text,
        /// not as markup.
        /// </summary>
        private static RenderFragment TextContent(string value) => content => content.AddContent(0, value);

        /// <summary>
        /// Bold only when the viewer is the party itself and IsRead is not true, so a null IsRead
        /// also renders bold. When viewing another party's messages, every row stays normal weight.
        /// </summary>
        private string ReadStateStyle(MessageHeaderDto message)
        {
            if (this.User.Id != partyId || message.IsRead == true)
            {
                return "font-weight: normal;";
            }
            return "font-weight: bold;";
        }

        /// <summary>
        /// Header row with the optional title, the Inbox and Outbox tabs and the Add new button,
        /// spread apart and wrapping on narrow screens.
        /// </summary>
        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "Justify", Justify.SpaceBetween);
            builder.AddAttribute(3, "AlignItems", AlignItems.End);
            builder.AddAttribute(4, "Class", "");
            builder.AddAttribute(5, "Style", "flex-wrap: wrap; margin-bottom:30px;");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
            {
                // The title and subtitle are skipped when the component is embedded from the
                // companies view.
                if (!fromCompanies)
                {
                    header.OpenComponent<MudStack>(0);
                    header.AddAttribute(1, "Spacing", 1);
                    header.AddAttribute(2, "ChildContent", (RenderFragment)(title =>
                    {
                        title.OpenComponent<MudText>(0);
                        title.AddAttribute(1, "Style", "font-family: 'Inter', sans-serif; font-weight: 700; font-size: 24px; line-height: 24px;");
                        title.AddAttribute(2, "ChildContent", TextContent(localizer["NavMenu:Messages"]));
                        title.CloseComponent();
                        title.OpenComponent<MudText>(3);
                        title.AddAttribute(4, "Style", "font-family: 'Inter', sans-serif; font-weight: 500; font-size: 14px; line-height: 24px; color: #6B6B6B;");
                        title.AddAttribute(5, "ChildContent", TextContent(localizer.Keys["Messages:SubTitle"]));
                        title.CloseComponent();
                    }));
                    header.CloseComponent();
                }

                // Sequence numbering continues at 3 after the conditional title block. The tabs
                // grid keeps the same number whether or not the title was emitted, so the diff can
                // match it.
                header.OpenComponent<MudGrid>(3);
                header.AddAttribute(4, "Class", "");
                header.AddAttribute(5, "Justify", Justify.FlexStart);
                header.AddAttribute(6, "Style", "flex-wrap: wrap; width:fit-content !important");
                header.AddAttribute(7, "ChildContent", (RenderFragment)(tabsGrid =>
                {
                    tabsGrid.OpenComponent<MudItem>(0);
                    tabsGrid.AddAttribute(1, "ChildContent", (RenderFragment)(tabsItem =>
                    {
                        tabsItem.OpenComponent<MudTabs>(0);
                        tabsItem.AddAttribute(1, "Style", "margin-top:0px; margin-bottom:0px;");
                        tabsItem.AddAttribute(2, "Centered", false);
                        tabsItem.AddAttribute(3, "KeepPanelsAlive", true);
                        tabsItem.AddAttribute(4, "Elevation", 0);
                        tabsItem.AddAttribute(5, "ApplyEffectsToContainer", true);
                        tabsItem.AddAttribute(6, "Border", true);
                        tabsItem.AddAttribute(7, "ChildContent", (RenderFragment)(tabs =>
                        {
                            // The tab panels carry no content of their own. Their clicks only swap
                            // the list through ShowIncoming and ShowOutgoing.
                            tabs.OpenComponent<MudTabPanel>(0);
                            tabs.AddAttribute(1, "Icon", InboxIcon);
                            tabs.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowIncoming));
                            tabs.AddAttribute(3, "Text", localizer.Keys["Messages:Inbox"]);
                            tabs.CloseComponent();
                            tabs.OpenComponent<MudTabPanel>(4);
                            tabs.AddAttribute(5, "Icon", OutboxIcon);
                            tabs.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowOutgoing));
                            tabs.AddAttribute(7, "Text", localizer.Keys["Messages:Outbox"]);
                            tabs.CloseComponent();
                        }));
                        tabsItem.CloseComponent();
                    }));
                    tabsGrid.CloseComponent();
                }));
                header.CloseComponent();

                header.OpenComponent<MudItem>(8);
                header.AddAttribute(9, "Style", "flex-wrap: wrap;");
                header.AddAttribute(10, "ChildContent", (RenderFragment)(addItem =>
                {
                    addItem.OpenComponent<VeldaBex.Portal.Components.Buttons.PrimaryButtonAddNew>(0);
                    // Opens the compose dialog as a new message, not a reply.
                    addItem.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, () => CreateMessage(false)));
                    addItem.AddAttribute(2, "ButtonText", localizer.Keys["Messages:AddNew"]);
                    addItem.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Two responsive columns: five twelfths for the filters and message list, seven twelfths
        /// for the details card. Each column has a minimum pixel width.
        /// </summary>
        private void BuildBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(10);
            builder.AddAttribute(11, "Spacing", 2);
            builder.AddAttribute(12, "Style", "height: calc(100% - 70px) !important;");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<MudItem>(0);
                body.AddAttribute(1, "xs", 12);
                body.AddAttribute(2, "sm", 5);
                body.AddAttribute(3, "Style", "min-width: 480px;");
                body.AddAttribute(4, "ChildContent", (RenderFragment)(listColumn =>
                {
                    listColumn.OpenComponent<MudItem>(0);
                    // A method group cast to RenderFragment, so BuildFilters runs when this item
                    // renders its content.
                    listColumn.AddAttribute(1, "ChildContent", (RenderFragment)BuildFilters);
                    listColumn.CloseComponent();

                    listColumn.OpenComponent<MudItem>(2);
                    listColumn.AddAttribute(3, "Style", "border: 1px solid #D9D9D9; border-radius: 8px; margin-top: 18px; overflow-y:auto;");
                    listColumn.AddAttribute(4, "ChildContent", (RenderFragment)BuildMessageList);
                    listColumn.CloseComponent();
                }));
                body.CloseComponent();

                body.OpenComponent<MudItem>(5);
                body.AddAttribute(6, "xs", 12);
                body.AddAttribute(7, "sm", 7);
                body.AddAttribute(8, "Style", "min-width: 600px;");
                body.AddAttribute(9, "ChildContent", (RenderFragment)BuildMessageDetails);
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Toolbar with the filter toggle and the sort menu, followed by the search box and date
        /// range picker, which are emitted only while ShowMoreFilters is true.
        /// </summary>
        private void BuildFilters(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Justify", Justify.FlexEnd);
            builder.AddAttribute(2, "Class", "");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudItem>(0);
                toolbar.AddAttribute(1, "ChildContent", (RenderFragment)(filterItem =>
                {
                    filterItem.OpenComponent<MudButton>(0);
                    filterItem.AddAttribute(1, "Color", Color.Primary);
                    filterItem.AddAttribute(2, "Size", Size.Small);
                    filterItem.AddAttribute(3, "Variant", Variant.Outlined);
                    filterItem.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMoreFilters));
                    filterItem.AddAttribute(5, "DropShadow", false);
                    filterItem.AddAttribute(6, "Style", "text-transform:none");
                    filterItem.AddAttribute(7, "ChildContent", TextContent(moreFiltersButtonText));
                    filterItem.CloseComponent();
                }));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudItem>(2);
                toolbar.AddAttribute(3, "ChildContent", (RenderFragment)BuildSortMenu);
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

            // _picker is captured only inside this block, so handlers that use it can run only
            // while the extra filters are shown.
            if (_messagesPageViewModel.ShowMoreFilters)
            {
                builder.OpenComponent<MudGrid>(4);
                builder.AddAttribute(5, "Spacing", 1);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(filters =>
                {
                    filters.OpenComponent<MudItem>(0);
                    filters.AddAttribute(1, "xs", 12);
                    filters.AddAttribute(2, "sm", 6);
                    filters.AddAttribute(3, "ChildContent", (RenderFragment)(searchItem =>
                    {
                        searchItem.OpenComponent<MudTextField<string>>(0);
                        searchItem.AddAttribute(1, "Style", "min-width:100px");
                        searchItem.AddAttribute(2, "Adornment", Adornment.End);
                        searchItem.AddAttribute(3, "AdornmentIcon", SearchIcon);
                        // With Immediate set, ValueChanged fires on each keystroke, which keeps
                        // _searchOrgMessages current. OnDebounceIntervalElapsed runs
                        // SearchOrgMessages once typing has paused for 500 ms.
                        searchItem.AddAttribute(4, "Immediate", true);
                        searchItem.AddAttribute(5, "DebounceInterval", 500d);
                        searchItem.AddAttribute(6, "OnDebounceIntervalElapsed", EventCallback.Factory.Create<string>(this, SearchOrgMessages));
                        searchItem.AddAttribute(7, "Value", _searchOrgMessages);
                        searchItem.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchOrgMessages = value));
                        searchItem.CloseComponent();
                    }));
                    filters.CloseComponent();

                    filters.OpenComponent<MudItem>(4);
                    filters.AddAttribute(5, "xs", 12);
                    filters.AddAttribute(6, "sm", 6);
                    filters.AddAttribute(7, "ChildContent", (RenderFragment)(dateItem =>
                    {
                        dateItem.OpenComponent<MudDateRangePicker>(0);
                        dateItem.AddAttribute(1, "Style", "min-width:100px");
                        dateItem.AddAttribute(2, "DateRange", _selectedDateRange);
                        // Only stores the chosen range. Filtering by date happens when the Ok
                        // action runs SearchOrgMessages.
                        dateItem.AddAttribute(3, "DateRangeChanged", EventCallback.Factory.Create<MudBlazor.DateRange>(this, value => _selectedDateRange = value));
                        // Replaces the picker's default buttons with Clear, Cancel and Ok. The
                        // picker argument of the template is not used; the captured _picker is
                        // used instead.
                        dateItem.AddAttribute(4, "PickerActions", (RenderFragment<MudPicker<DateTime?>>)(picker => actions =>
                        {
                            actions.OpenComponent<MudButton>(0);
                            actions.AddAttribute(1, "Class", "mr-auto align-self-start");
                            // Clear resets both the picker and the stored range and then reruns
                            // the search without a date filter.
                            actions.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DateRangeClear()));
                            actions.AddAttribute(3, "ChildContent", TextContent(localizer.Keys["Messages:Clear"]));
                            actions.CloseComponent();

                            actions.OpenComponent<MudButton>(4);
                            // CloseAsync(false) closes the picker without submitting the chosen
                            // range.
                            actions.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _picker.CloseAsync(false)));
                            actions.AddAttribute(6, "ChildContent", TextContent(localizer.Keys["Common:Cancel"]));
                            actions.CloseComponent();

                            actions.OpenComponent<MudButton>(7);
                            actions.AddAttribute(8, "Color", Color.Primary);
                            // Ok runs the search, and SearchOrgMessages itself closes the picker
                            // with submit set to true.
                            actions.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchOrgMessages()));
                            actions.AddAttribute(10, "ChildContent", TextContent("Ok"));
                            actions.CloseComponent();
                        }));
                        dateItem.AddComponentReferenceCapture(5, value => _picker = (MudDateRangePicker)value);
                        dateItem.CloseComponent();
                    }));
                    filters.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Builds the Sort by menu, then adds a small direction button for whichever criterion is
        /// currently active in the view model's sort matrix.
        /// </summary>
        private void BuildSortMenu(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudMenu>(0);
            builder.AddAttribute(1, "AnchorOrigin", Origin.BottomCenter);
            builder.AddAttribute(2, "TransformOrigin", Origin.TopCenter);
            builder.AddAttribute(3, "ActivatorContent", (RenderFragment)(activator =>
            {
                activator.OpenComponent<MudStack>(0);
                activator.AddAttribute(1, "Row", true);
                activator.AddAttribute(2, "Spacing", 1);
                activator.AddAttribute(3, "AlignItems", AlignItems.Center);
                activator.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenElement(0, "div");
                    stack.AddAttribute(1, "class", "allLabels");
                    stack.AddAttribute(2, "style", "margin-bottom:0px;");
                    stack.AddContent(3, localizer.Keys["Messages:SortBy"]);
                    stack.AddContent(4, " :");
                    stack.CloseElement();

                    stack.OpenComponent<MudButton>(5);
                    stack.AddAttribute(6, "Size", Size.Small);
                    stack.AddAttribute(7, "Variant", Variant.Outlined);
                    stack.AddAttribute(8, "Color", Color.Primary);
                    stack.AddAttribute(9, "EndIcon", ExpandIcon);
                    stack.AddAttribute(10, "Style", "text-transform: capitalize;");
                    // The label key is built at render time, for example "Messages:BySender" once
                    // sender sorting has been chosen, or "Messages:Date" with the initial value.
                    stack.AddAttribute(11, "ChildContent", TextContent(localizer["Messages:" + _buttonText]));
                    stack.CloseComponent();
                }));
                activator.CloseComponent();
            }));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<MudMenuItem>(0);
                // The menu index matches the SetButtonText cases: 0 sender, 1 subject, 2 date.
                // Choosing the criterion already shown on the label does not re-sort; only the
                // direction button does.
                menu.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetButtonText(0, true)));
                menu.AddAttribute(2, "ChildContent", TextContent(localizer.Keys["Messages:BySender"]));
                menu.CloseComponent();

                menu.OpenComponent<MudMenuItem>(3);
                menu.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetButtonText(1, true)));
                menu.AddAttribute(5, "ChildContent", TextContent(localizer.Keys["Messages:BySubject"]));
                menu.CloseComponent();

                menu.OpenComponent<MudMenuItem>(6);
                menu.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetButtonText(2, true)));
                menu.AddAttribute(8, "ChildContent", TextContent(localizer.Keys["Messages:ByDate"]));
                menu.CloseComponent();
            }));
            builder.CloseComponent();

            //show the direction of the active criteria
            for (int i = 0; i < _messagesPageViewModel.sortOrderMatrix.GetLength(0); i++)
            {
                // Rows of sortOrderMatrix are criteria and columns are display modes, and a
                // non-zero cell marks the active criterion for the current tab. For example, if
                // cell [2, mode] holds 2, date is active and a down arrow is shown.
                if (_messagesPageViewModel.sortOrderMatrix[i, (int)currentDisplayMode] != 0)
                {
                    var criteria = i;
                    // With fromMenu false, SetButtonText never reaches an await, so it finishes at
                    // once and only brings the label in line with the active criterion.
                    _ = SetButtonText(criteria, false);

                    builder.OpenComponent<MudButton>(5);
                    builder.AddAttribute(6, "Size", Size.Small);
                    builder.AddAttribute(7, "Color", Color.Primary);
                    // Clicking the arrow sorts again by the same criterion, which the view model
                    // uses to change the order.
                    builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SortMessages(criteria)));
                    builder.AddAttribute(9, "ChildContent", (RenderFragment)(direction =>
                    {
                        var sortOrder = _messagesPageViewModel.sortOrderMatrix[criteria, (int)currentDisplayMode];
                        if (sortOrder != 0)
                        {
                            direction.OpenComponent<MudIcon>(0);
                            direction.AddAttribute(1, "Size", Size.Small);
                            // A value of 2 shows the down arrow. Any other non-zero value shows
                            // the up arrow.
                            direction.AddAttribute(2, "Icon", sortOrder == 2 ? ArrowDownIcon : ArrowUpIcon);
                            direction.CloseComponent();
                        }
                    }));
                    builder.CloseComponent();
                    // Only the first active criterion is shown.
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the table when there is at least one message, and otherwise a centred No messages
        /// text. The two conditions are complementary, so exactly one of them renders.
        /// </summary>
        private void BuildMessageList(RenderTreeBuilder builder)
        {
            if (_messagesToShow.Any())
            {
                builder.OpenComponent<MudTable<MessageHeaderDto>>(0);
                builder.AddAttribute(1, "id", "messagePageTable");
                builder.AddAttribute(2, "Items", _messagesToShow);
                builder.AddAttribute(3, "Hover", true);
                builder.AddAttribute(4, "SortLabel", "Sort By");
                builder.AddAttribute(5, "RowClass", "cursor-pointer");
                builder.AddAttribute(6, "Striped", true);
                // MudTable calls this per row to add the selected-row CSS class.
                builder.AddAttribute(7, "RowClassFunc", new Func<MessageHeaderDto, int, string>(SelectedRowClassFunc));
                builder.AddAttribute(8, "Elevation", 0);
                builder.AddAttribute(9, "FixedHeader", true);
                builder.AddAttribute(10, "Breakpoint", Breakpoint.None);
                // The table's SelectedItem comes from _selectedRow. SelectedRowClassFunc compares
                // each row against it through mudTable.
                builder.AddAttribute(11, "SelectedItem", _selectedRow);
                builder.AddAttribute(12, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<MessageHeaderDto>>(this, RowClicked));
                builder.AddAttribute(13, "Style", "border-radius: 8px;");
                builder.AddAttribute(14, "Height", _gridHeight1);
                builder.AddAttribute(15, "RowStyle", "height:100px !important");
                // Each row's cells are built by BuildMessageRow for that header.
                builder.AddAttribute(16, "RowTemplate", (RenderFragment<MessageHeaderDto>)(message => row => BuildMessageRow(row, message)));
                builder.AddComponentReferenceCapture(17, value => mudTable = (MudTable<MessageHeaderDto>)value);
                builder.CloseComponent();
            }
            if (!_messagesToShow.Any())
            {
                builder.OpenComponent<MudText>(18);
                builder.AddAttribute(19, "Style", "text-align: center; color: #888;");
                builder.AddAttribute(20, "Class", "mt-6");
                builder.AddAttribute(21, "Typo", Typo.body1);
                builder.AddAttribute(22, "ChildContent", TextContent(localizer.Keys["Messages:NoMessages"]));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// One table cell per header. The top line holds the sender, an attachment icon and the
        /// date; the bottom line holds the subject, a body preview and, on the selected row only,
        /// an actions menu.
        /// </summary>
        private void BuildMessageRow(RenderTreeBuilder builder, MessageHeaderDto message)
        {
            // Reference equality works because _messagesToShow is copied from the master lists and
            // so holds the same header objects as _selectedRow.
            bool isSelected = ReferenceEquals(_selectedRow, message);

            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "Style", "max-height:100px !important;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudGrid>(0);
                cell.AddAttribute(1, "ChildContent", (RenderFragment)(top =>
                {
                    top.OpenComponent<MudText>(0);
                    // The selected row never receives the unread bold style, so it always reads as
                    // normal weight.
                    if (!isSelected)
                    {
                        top.AddAttribute(1, "Style", ReadStateStyle(message));
                    }
                    top.AddAttribute(2, "Class", "pa-2 pb-3");
                    top.AddAttribute(3, "Typo", Typo.body1);
                    // Sender, subject and body preview are each cut by the view model's
                    // TruncateText with a limit of 45.
                    top.AddAttribute(4, "ChildContent", TextContent(_messagesPageViewModel.TruncateText(message.CreatedBy, 45)));
                    top.CloseComponent();

                    top.OpenComponent<MudSpacer>(5);
                    top.CloseComponent();

                    top.OpenComponent<MudStack>(6);
                    top.AddAttribute(7, "Row", true);
                    top.AddAttribute(8, "Class", "pa-2 pb-3");
                    top.AddAttribute(9, "AlignItems", AlignItems.Center);
                    top.AddAttribute(10, "Spacing", 0);
                    top.AddAttribute(11, "ChildContent", (RenderFragment)(info =>
                    {
                        // A null HasAttachments counts as false, so no icon is shown.
                        if (message.HasAttachments.GetValueOrDefault())
                        {
                            info.OpenComponent<MudIcon>(0);
                            info.AddAttribute(1, "Class", "mr-3");
                            info.AddAttribute(2, "Size", Size.Medium);
                            info.AddAttribute(3, "Icon", AttachmentIcon);
                            info.CloseComponent();
                        }
                        info.OpenComponent<MudText>(4);
                        info.AddAttribute(5, "Style", isSelected ? "font-weight: normal;" : ReadStateStyle(message));
                        info.AddAttribute(6, "Typo", Typo.subtitle2);
                        // The "g" format gives the general short date and short time pattern of
                        // the localizer's current culture.
                        info.AddAttribute(7, "ChildContent", TextContent(message.DateCreated.ToString("g", localizer.CurrentCulture)));
                        info.CloseComponent();
                    }));
                    top.CloseComponent();
                }));
                cell.CloseComponent();

                cell.OpenComponent<MudGrid>(2);
                cell.AddAttribute(3, "Class", "pa-0");
                cell.AddAttribute(4, "Justify", Justify.SpaceBetween);
                cell.AddAttribute(5, "Style", "min-height:80px");
                cell.AddAttribute(6, "ChildContent", (RenderFragment)(bottom =>
                {
                    bottom.OpenComponent<MudItem>(0);
                    bottom.AddAttribute(1, "ChildContent", (RenderFragment)(texts =>
                    {
                        texts.OpenComponent<MudText>(0);
                        if (!isSelected)
                        {
                            texts.AddAttribute(1, "Style", ReadStateStyle(message));
                        }
                        texts.AddAttribute(2, "Typo", Typo.body2);
                        texts.AddAttribute(3, "ChildContent", TextContent(_messagesPageViewModel.TruncateText(message.Subject, 45)));
                        texts.CloseComponent();

                        texts.OpenComponent<MudText>(4);
                        texts.AddAttribute(5, "Typo", Typo.body2);
                        // The preview is always dimmed to half opacity. Unselected rows also get
                        // the read-state weight prepended.
                        texts.AddAttribute(6, "Style", isSelected ? "opacity:0.5;" : ReadStateStyle(message) + "opacity:0.5;");
                        // The body is first reduced to plain text by the view model, then
                        // truncated, so markup never reaches the list.
                        texts.AddAttribute(7, "ChildContent", TextContent(_messagesPageViewModel.TruncateText(_messagesPageViewModel.ExtractPlainText(message.MessageBody), 45)));
                        texts.CloseComponent();
                    }));
                    bottom.CloseComponent();

                    // The actions menu exists only on the selected row. Its Delete item therefore
                    // always acts on _selectedRow.
                    if (isSelected)
                    {
                        bottom.OpenComponent<MudItem>(2);
                        bottom.AddAttribute(3, "Style", "display: flex; justify-content: flex-end; align-items: flex-end;");
                        bottom.AddAttribute(4, "ChildContent", (RenderFragment)(actionsItem =>
                        {
                            actionsItem.OpenComponent<MudMenu>(0);
                            actionsItem.AddAttribute(1, "Size", Size.Medium);
                            actionsItem.AddAttribute(2, "Icon", MoreIcon);
                            actionsItem.AddAttribute(3, "ChildContent", (RenderFragment)(actions =>
                            {
                                // Reply is offered only in the Incoming view. Mark all as read is
                                // offered there too, but only when the viewer is the party itself.
                                if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Incoming)
                                {
                                    actions.OpenComponent<MudMenuItem>(0);
                                    actions.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CreateMessage(true)));
                                    actions.AddAttribute(2, "ChildContent", TextContent(localizer.Keys["Messages:Reply"]));
                                    actions.CloseComponent();

                                    if (this.User.Id == partyId)
                                    {
                                        actions.OpenComponent<MudMenuItem>(3);
                                        actions.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MarkAllAsRead()));
                                        actions.AddAttribute(5, "ChildContent", TextContent(localizer.Keys["Messages:MarkAllAsRead"]));
                                        actions.CloseComponent();
                                    }
                                }
                                actions.OpenComponent<MudMenuItem>(6);
                                // Passes the current _selectedRow to Delete at click time.
                                actions.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(_selectedRow)));
                                actions.AddAttribute(8, "ChildContent", TextContent(localizer.Keys["Messages:DeleteMessage"]));
                                actions.CloseComponent();
                            }));
                            actionsItem.CloseComponent();
                        }));
                        bottom.CloseComponent();
                    }
                }));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws nothing when the list is empty. Otherwise it shows a card whose header is
        /// BuildDetailsHeader and whose content is the body of _selectedRow.
        /// </summary>
        private void BuildMessageDetails(RenderTreeBuilder builder)
        {
            if (!_messagesToShow.Any())
            {
                return;
            }

            builder.OpenComponent<MudCard>(0);
            builder.AddAttribute(1, "Class", "cardCss");
            builder.AddAttribute(2, "Elevation", 0);
            builder.AddAttribute(3, "Style", "text-align:left; overflow-y: auto; border: 1px solid #D9D9D9;border-radius: 8px ;height: 100%;");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(0);
                card.AddAttribute(1, "Style", "overflow-x: hidden;");
                card.AddAttribute(2, "CardHeaderContent", (RenderFragment)BuildDetailsHeader);
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(3);
                card.AddAttribute(4, "Class", "");
                card.AddAttribute(5, "Style", "border-top: 1px solid #D9D9D9;");
                card.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
                {
                    // A null MessageBody is sanitized as an empty string, so the card content is
                    // then empty.
                    content.OpenComponent<MudText>(0);
                    // The body is the other party's rich text, so it is cleaned of scripts and
                    // handlers before it is rendered as markup.
                    content.AddAttribute(1, "ChildContent", (RenderFragment)(body => body.AddContent(0, (MarkupString)new HtmlSanitizer().Sanitize(_selectedRow.MessageBody ?? string.Empty))));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sender avatar and name, the subject, a scrollable recipient list when there are
        /// recipients, and one download button per attachment of the selected message.
        /// </summary>
        private void BuildDetailsHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "Justify", Justify.FlexStart);
            builder.AddAttribute(3, "AlignItems", AlignItems.Center);
            builder.AddAttribute(4, "Class", "mb-2");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(sender =>
            {
                sender.OpenComponent<MudAvatar>(0);
                sender.AddAttribute(1, "Size", Size.Small);
                sender.AddAttribute(2, "Color", Color.Primary);
                // The avatar shows the first character of the sender's name.
                sender.AddAttribute(3, "ChildContent", TextContent(_selectedRow.CreatedBy.Substring(0, 1)));
                sender.CloseComponent();

                sender.OpenComponent<MudText>(4);
                sender.AddAttribute(5, "Style", "font-family: 'Inter', sans-serif; font-weight: 500; font-size: 24px; line-height: 32px; margin-bottom:0px !important;");
                sender.AddAttribute(6, "Class", "cardHeaderTextColor");
                sender.AddAttribute(7, "ChildContent", TextContent(_selectedRow.CreatedBy));
                sender.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(6);
            builder.AddAttribute(7, "Style", "font-family: 'Inter', sans-serif; font-weight: 400; font-size: 16px; line-height: 24px; color: #6B6B6B;");
            builder.AddAttribute(8, "Class", "cardHeaderTextColor");
            builder.AddAttribute(9, "ChildContent", TextContent(_selectedRow.Subject));
            builder.CloseComponent();

            // The recipients block is emitted only when the list has entries. Its box is capped at
            // 84px high and scrolls vertically.
            if (_selectedRow.Recipients.Any())
            {
                builder.OpenComponent<MudStack>(10);
                builder.AddAttribute(11, "Row", true);
                builder.AddAttribute(12, "AlignItems", AlignItems.Center);
                builder.AddAttribute(13, "Spacing", 1);
                builder.AddAttribute(14, "Class", "mt-2");
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(recipientsStack =>
                {
                    recipientsStack.OpenComponent<MudText>(0);
                    recipientsStack.AddAttribute(1, "Style", "font-size: 12px;");
                    recipientsStack.AddAttribute(2, "ChildContent", (RenderFragment)(label =>
                    {
                        label.AddContent(0, localizer.Keys["Messages:ToRecipients"]);
                        label.AddContent(1, ":");
                    }));
                    recipientsStack.CloseComponent();

                    recipientsStack.OpenComponent<MudGrid>(3);
                    recipientsStack.AddAttribute(4, "Spacing", 1);
                    recipientsStack.AddAttribute(5, "Style", "margin: 0px;");
                    recipientsStack.AddAttribute(6, "ChildContent", (RenderFragment)(recipientsGrid =>
                    {
                        recipientsGrid.OpenElement(0, "div");
                        recipientsGrid.AddAttribute(1, "style", "max-height: 84px; overflow-y: auto; overflow-x: hidden;");
                        // Frames in a loop reuse the same sequence numbers for every item. Without
                        // keys, Blazor matches the recipients by position between renders.
                        foreach (var recipient in _selectedRow.Recipients)
                        {
                            recipientsGrid.OpenComponent<MudTooltip>(2);
                            recipientsGrid.AddAttribute(3, "Text", recipient);
                            recipientsGrid.AddAttribute(4, "ChildContent", (RenderFragment)(tooltip =>
                            {
                                tooltip.OpenComponent<MudText>(0);
                                tooltip.AddAttribute(1, "Class", "ml-2");
                                tooltip.AddAttribute(2, "Style", "font-size: 12px;");
                                tooltip.AddAttribute(3, "ChildContent", (RenderFragment)(name =>
                                {
                                    name.AddContent(0, _messagesPageViewModel.TruncateText(recipient, 45));
                                    // A semicolon is added after a recipient unless IndexOf finds
                                    // it at the final position of the list.
                                    if (_selectedRow.Recipients.IndexOf(recipient) != _selectedRow.Recipients.Count - 1)
                                    {
                                        name.AddContent(1, ";");
                                    }
                                }));
                                tooltip.CloseComponent();
                            }));
                            recipientsGrid.CloseComponent();
                        }
                        recipientsGrid.CloseElement();
                    }));
                    recipientsStack.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Attachments are listed only when the last GetMessageAttachments call returned some.
            if (attachmentsOfMessage.Any())
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "mt-2");
                builder.AddAttribute(18, "style", "height: inherit; overflow-y: auto; overflow-x: hidden;");
                foreach (var file in attachmentsOfMessage)
                {
                    builder.OpenComponent<MudTooltip>(19);
                    builder.AddAttribute(20, "Text", file.FileName);
                    builder.AddAttribute(21, "Style", "text-transform:none;");
                    builder.AddAttribute(22, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<MudButton>(0);
                        tooltip.AddAttribute(1, "Style", "border-color: lightgrey; font-size:12px");
                        tooltip.AddAttribute(2, "DropShadow", false);
                        tooltip.AddAttribute(3, "Class", "mx-2 mb-2 pa-2 rounded-0");
                        // Each button streams its file to the browser through DownloadAttachment.
                        tooltip.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadAttachment(file)));
                        tooltip.AddAttribute(5, "Variant", Variant.Outlined);
                        tooltip.AddAttribute(6, "StartIcon", AttachmentIcon);
                        tooltip.AddAttribute(7, "Size", Size.Small);
                        tooltip.AddAttribute(8, "ChildContent", (RenderFragment)(fileName =>
                        {
                            fileName.OpenElement(0, "span");
                            fileName.AddAttribute(1, "style", "display: inline-block; text-transform: none;");
                            // The base name is truncated to 20 characters and the extension is
                            // appended whole, so the file type stays visible. The tooltip shows
                            // the full name.
                            fileName.AddContent(2, _messagesPageViewModel.TruncateText(Path.GetFileNameWithoutExtension(file.FileName), 20));
                            fileName.AddContent(3, Path.GetExtension(file.FileName));
                            fileName.CloseElement();
                        }));
                        tooltip.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
        }

        #endregion

        #region [LIFECYCLE METHODS]

        /// <summary>
        /// Builds the view model, loads and sorts the message lists, selects the newest incoming
        /// message, marks it read if needed and loads its attachments. It ends by showing the
        /// incoming list.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // partyId is passed here once, so later changes to the parameter are not seen by the
            // view model.
            _messagesPageViewModel = new(MessageService, OrganizationService, SettingsService, Configuration, partyId, ApiOptions);

            // The supplier flag of the current user decides how the view model initializes its
            // data.
            await _messagesPageViewModel.InitializeModel(User.IsSupplier ? true : false);
            // These assignments take the view model's List instances by reference, not copies, so
            // the in-place sorts below also reorder the view model's lists.
            _allIncomingMessages = _messagesPageViewModel.AllIncomingMessages;
            _allOutgoingMessages = _messagesPageViewModel.AllOutgoingMessages;

            // The comparer is reversed (message2 against message1), which gives newest first. For
            // example, a message created at 10:00 comes before one created at 09:00.
            _allIncomingMessages.Sort((message1, message2) => message2.DateCreated.CompareTo(message1.DateCreated));
            _allOutgoingMessages.Sort((message1, message2) => message2.DateCreated.CompareTo(message1.DateCreated));

            // The count must be loaded before any message is marked read, because each read
            // decrements it.
            unreadMessages = await _messagesPageViewModel.GetUnreadMessages();
            if (_allIncomingMessages.Any())
            {
                // The first incoming item is the newest one after the sort.
                _selectedRow = _allIncomingMessages.FirstOrDefault();
                //Read message if unread
                if (_selectedRow.IsRead == false && this.User.Id == partyId)
                {
                    await _messagesPageViewModel.ReadMessage(_selectedRow);
                    // The decrement and the page update happen only after the server call
                    // succeeds. The in-memory flag is set last, so the row then renders in normal
                    // weight.
                    unreadMessages--;
                    await JS.InvokeVoidAsync("updateUnreadMessages", unreadMessages);
                    _selectedRow.IsRead = true;
                }


                //Get attachments
                await _messagesPageViewModel.GetMessageAttachments(_selectedRow);
                // GetMessageAttachments fills the view model's messageAttachments, which is then
                // read here. The call must come before the read.
                attachmentsOfMessage = _messagesPageViewModel.messageAttachments;
            }

            // Registers this component with the localizer.
            localizer.InitLocalizedComponent(this);
            _allOrgs = _messagesPageViewModel.OrganizationsToShow;

            // A copy, so search, delete and sort on the shown list leave the master list intact.
            _messagesToShow = new List<MessageHeaderDto>(_allIncomingMessages);

            moreFiltersButtonText = localizer.Keys["Common:ShowMoreFilters"];

            // Requests a render now that the data is present. The spinner still shows until
            // loading is cleared after the first render.
            StateHasChanged();
        }

        /// <summary>
        /// Runs only after the first render, when JS interop is available. It reads the window
        /// size, derives the list heights, clears loading and renders the full page.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                var windowSize = await JS.InvokeAsync<LayoutViewModel.WindowDimension>("getWindowDimensions");
                if (fromCompanies)
                {
                    // For a window 1000 pixels high, embedded mode gives 470px and 570px, and
                    // stand-alone mode gives 620px and 720px.
                    _gridHeight1 = $"{windowSize.Height - 530}px";
                    _gridHeight2 = $"{windowSize.Height - 430}px";
                }
                else
                {
                    _gridHeight1 = $"{windowSize.Height - 380}px";
                    _gridHeight2 = $"{windowSize.Height - 280}px";

                }
                // From here on BuildRenderTree draws the page instead of the spinner.
                loading = false;

                StateHasChanged();
            }
        }

        /// <summary>
        /// Empties the picker and replaces the stored range with one whose Start and End are null.
        /// SearchOrgMessages then takes the text-only branch.
        /// </summary>
        public void DateRangeClear()
        {
            _picker.ClearAsync();
            _selectedDateRange = new();
            SearchOrgMessages();
        }

        #endregion

        #region [EVENT CALLBACKS]

        /// <summary>
        /// Makes the clicked header the selection, loads its attachments and, when the viewer is
        /// the party itself, marks it read on the server and updates the unread badge.
        /// </summary>
        private async Task RowClicked(TableRowClickEventArgs<MessageHeaderDto> args)
        {
            _selectedRow = args.Item;

            //Get attachments
            await _messagesPageViewModel.GetMessageAttachments(_selectedRow);
            attachmentsOfMessage = _messagesPageViewModel.messageAttachments;

            //Read message if unread
            if (_selectedRow.IsRead == false && this.User.Id == partyId)
            {
                // Only an IsRead of false triggers this step. A null IsRead is left as it is.
                await _messagesPageViewModel.ReadMessage(_selectedRow);
                unreadMessages--;
                await JS.InvokeVoidAsync("updateUnreadMessages", unreadMessages);
                _selectedRow.IsRead = true;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Rebuilds _messagesToShow from the active master list by case-insensitive matching of the
        /// search text against subject and sender. When a date range is set, it also keeps only
        /// messages created within it. The active sort is then applied again, and the shown list is
        /// returned.
        /// </summary>
        private async Task<List<MessageHeaderDto>> SearchOrgMessages()
        {
            // Closes the picker with submit set to true, so a range chosen there is kept.
            await _picker.CloseAsync(true);


            // With no range chosen, only the text filter applies, and the method returns from
            // inside this block.
            if (_selectedDateRange.Start == null && _selectedDateRange.End == null)
            {
                List<MessageHeaderDto> matchingMessages = new();
                if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Incoming)
                {
                    // Messages with a null subject never match. A search for "inv" matches the
                    // subject "Invoice" or a sender containing "Inv", since the comparison ignores
                    // case.
                    matchingMessages = _allIncomingMessages.Where(message => message.Subject != null &&
                   (message.Subject.IndexOf(_searchOrgMessages, StringComparison.OrdinalIgnoreCase) >= 0 ||
                   message.CreatedBy.IndexOf(_searchOrgMessages, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
                }
                else if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Outgoing)
                {
                    matchingMessages = _allOutgoingMessages.Where(message => message.Subject != null &&
                    (message.Subject.IndexOf(_searchOrgMessages, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    message.CreatedBy.IndexOf(_searchOrgMessages, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
                }

                if (matchingMessages is not null)
                {
                    _messagesToShow = new List<MessageHeaderDto>(matchingMessages);
                    StateHasChanged();
                    // The active sort criterion is applied again to the freshly copied list.
                    MaintainSortedMessages();
                    return _messagesToShow;
                }
            }
            // Dates are compared on their date part and both ends are inclusive. For a range from
            // the 3rd to the 5th, a message created on the 5th at 23:59 is kept.
            List<MessageHeaderDto> matchingMessagesInRange = new();
            if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Incoming)
            {
                matchingMessagesInRange = _allIncomingMessages.Where(message => message.Subject != null &&
               (message.Subject.IndexOf(_searchOrgMessages, StringComparison.OrdinalIgnoreCase) >= 0 ||
               message.CreatedBy.IndexOf(_searchOrgMessages, StringComparison.OrdinalIgnoreCase) >= 0) &&
               message.DateCreated.Date >= _selectedDateRange.Start.Value.Date &&
               message.DateCreated.Date <= _selectedDateRange.End.Value.Date).ToList();
            }
            else if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Outgoing)
            {
                matchingMessagesInRange = _allOutgoingMessages.Where(message => message.Subject != null &&
                (message.Subject.IndexOf(_searchOrgMessages, StringComparison.OrdinalIgnoreCase) >= 0 ||
                message.CreatedBy.IndexOf(_searchOrgMessages, StringComparison.OrdinalIgnoreCase) >= 0) &&
                message.DateCreated.Date >= _selectedDateRange.Start.Value.Date &&
                message.DateCreated.Date <= _selectedDateRange.End.Value.Date).ToList();
            }
            if (matchingMessagesInRange is not null)
            {
                _messagesToShow = new List<MessageHeaderDto>(matchingMessagesInRange);
                MaintainSortedMessages();

            }

            StateHasChanged();
            return _messagesToShow;
        }

        /// <summary>
        /// Switches to the Inbox. It restores the full incoming copy, empties the search text and
        /// date range so the fields render blank, sets the mode and applies that mode's sort again.
        /// </summary>
        private async Task ShowIncoming()
        {
            _messagesToShow = new List<MessageHeaderDto>(_allIncomingMessages);

            //refresh textField
            if (!string.IsNullOrWhiteSpace(_searchOrgMessages))
            {
                // Clearing the field here means a later search starts with no text filter.
                _searchOrgMessages = string.Empty;
            }
            //refresh dateRangeField
            if (_selectedDateRange.Start != null || _selectedDateRange.End != null)
            {
                _selectedDateRange = new();
            }

            currentDisplayMode = MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Incoming;

            // The mode must be set before this call, because the sort criterion is read from that
            // mode's column of the matrix.
            MaintainSortedMessages();
            StateHasChanged();
        }

        /// <summary>
        /// Same steps as ShowIncoming, using the outgoing master list and the Outgoing mode.
        /// </summary>
        private async Task ShowOutgoing()
        {
            _messagesToShow = new List<MessageHeaderDto>(_allOutgoingMessages);

            //refresh textField
            if (!string.IsNullOrWhiteSpace(_searchOrgMessages))
            {
                _searchOrgMessages = string.Empty;
            }
            //refresh dateRangeField
            if (_selectedDateRange.Start != null || _selectedDateRange.End != null)
            {
                _selectedDateRange = new();
            }

            currentDisplayMode = MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Outgoing;

            MaintainSortedMessages();
            StateHasChanged();
        }

        /// <summary>
        /// Opens the compose dialog, as a reply to the selected header when isReply is true. After
        /// a send that is not cancelled, it shows a success message, reloads messages, sorts any
        /// replaced lists newest first and redraws the active tab.
        /// </summary>
        private async Task CreateMessage(bool isReply)
        {
            // The view model's attachment list is emptied so the dialog, which receives the same
            // view model, starts with no files.
            _messagesPageViewModel.Attachments.Clear();
            var options = new DialogOptions()
            {
                MaxWidth = MaxWidth.Medium,
                FullWidth = true,
                BackdropClick = false,
                CloseOnEscapeKey = true
            };

            var parameters = new DialogParameters();
            // When viewing another party's messages, only that party's organization is offered as
            // a recipient. The filter yields an empty list if no organization has that id.
            if (this.User.Id != partyId)
            {
                parameters.Add("OrgsToSee", _allOrgs.Where(c => c.Id == partyId).ToList());
            }
            else
            {
                parameters.Add("OrgsToSee", _allOrgs);

            }

            // The dialog gets the live view model, not a copy, so anything it changes is visible
            // here.
            parameters.Add("_messagesPageViewModel", _messagesPageViewModel);

            // A reply carries the selected message's code, subject and sender party id to the
            // dialog.
            if (isReply)
            {
                parameters.Add("isReply", true);
                parameters.Add("originalMessageId", _selectedRow.MessageCode);
                parameters.Add("originalSubject", _selectedRow.Subject);
                parameters.Add("originalSenderPartyId", _selectedRow.SenderPartyId);
            }

            parameters.Add("IsSupplier", this.User.IsSupplier);

            var dialog = DialogService.Show<VeldaBex.Portal.Components.PopUp.MessagesEditComponent>(localizer.Keys["Messages:NewMessage"], parameters, options);
            var result = await dialog.Result;

            // Returns without reloading when the dialog yields no result or was cancelled.
            if (result == null || result is not null && result.Canceled)
            {
                return;
            }

            Snackbar.Add(localizer.Keys["Messages:MessageSuccess"], Severity.Success);
            StateHasChanged();
            // GetNewMessages may either replace the view model's lists or update them in place.
            // Only replaced lists are picked up and sorted below.
            await _messagesPageViewModel.GetNewMessages();
            // When the view model kept the same instance, the field already refers to it and this
            // block is skipped.
            if (!ReferenceEquals(_allIncomingMessages, _messagesPageViewModel.AllIncomingMessages))
            {
                _allIncomingMessages = _messagesPageViewModel.AllIncomingMessages;
                _allIncomingMessages.Sort((message1, message2) => message2.DateCreated.CompareTo(message1.DateCreated));
            }
            if (!ReferenceEquals(_allOutgoingMessages, _messagesPageViewModel.AllOutgoingMessages))
            {
                _allOutgoingMessages = _messagesPageViewModel.AllOutgoingMessages;
                _allOutgoingMessages.Sort((message1, message2) => message2.DateCreated.CompareTo(message1.DateCreated));
            }
            // Redrawing through ShowIncoming or ShowOutgoing also clears the search text and date
            // range.
            if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Incoming)
            {
                await ShowIncoming();
            }
            else if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Outgoing)
            {
                await ShowOutgoing();
            }
        }

        /// <summary>
        /// Fetches the attachment as a stream and passes it to the page's downloadFileFromStream
        /// function under its stored file name. When the service returns a null stream, nothing
        /// happens.
        /// </summary>
        private async Task DownloadAttachment(MessagesAttachmentDto selectedFile)
        {
            Stream attachmentStream = await MessageService.DownloadAttachment(selectedFile.MessageAttachmentId, CancellationToken.None);
            if (attachmentStream != null)
            {
                string fileName = selectedFile.FileName;
                // The using declaration disposes the stream reference once the JS call has
                // completed.
                using var streamRef = new DotNetStreamReference(attachmentStream);
                await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
            }
        }

        /// <summary>
        /// After confirmation, removes the message from the shown list, deletes it as recipient in
        /// Incoming mode or as sender in Outgoing mode, then selects the first remaining message
        /// and loads its attachments.
        /// </summary>
        private async Task Delete(MessageHeaderDto toDelete)
        {
            if (_selectedRow is not null)
            {
                var parameters = new DialogParameters();
                // The prompt text differs between deleting a received message and deleting a sent
                // one.
                if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Incoming)
                {
                    parameters.Add("ContentText", localizer.Keys["Messages:DeleTeMessagePromptRecipient"]);

                }
                else if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Outgoing)
                {
                    parameters.Add("ContentText", localizer.Keys["Messages:DeleTeMessagePromptSender"]);

                }
                var options = new DialogOptions() { MaxWidth = MaxWidth.ExtraSmall };
                var deletePopUp = DialogService.Show<DeletePopUpComponentVer2>(localizer.Keys["Messages:DeleteMessageTitle"], parameters, options);
                var res = await deletePopUp.Result;
                // Only a confirmed dialog proceeds to delete.
                if (!res.Canceled)
                {
                    // The row is removed from the shown list before the server call. The master
                    // lists are not changed here.
                    _messagesToShow.Remove(_selectedRow);
                    if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Incoming)
                    {
                        // The boolean passed to DeleteMessage is true for Incoming mode and false
                        // for Outgoing mode.
                        await _messagesPageViewModel.DeleteMessage(toDelete, true);
                    }
                    else if (currentDisplayMode == MessagesViewModel.MessagesPageViewModel.MessageDisplayMode.Outgoing)
                    {
                        await _messagesPageViewModel.DeleteMessage(toDelete, false);
                    }
                    // If no messages remain, _selectedRow and attachmentsOfMessage keep their old
                    // values, but the details pane hides because the list is empty.
                    if (_messagesToShow.Any())
                    {
                        _selectedRow = _messagesToShow.First();
                        await _messagesPageViewModel.GetMessageAttachments(_selectedRow);
                        attachmentsOfMessage = _messagesPageViewModel.messageAttachments;
                    }

                    StateHasChanged();

                }
            }
        }

        /// <summary>
        /// Marks every unread incoming message read, one at a time, updating the page badge after
        /// each one.
        /// </summary>
        private async Task MarkAllAsRead()
        {
            // Only IsRead == false is selected, so messages with a null flag are left alone. The
            // list is built up front so the flags can be changed while looping.
            List<MessageHeaderDto> unreadMessageList = _allIncomingMessages.Where(r => r.IsRead == false).ToList();

            foreach (var message in unreadMessageList)
            {
                // Each message causes one service call and one JS call. With a count of 5 and
                // three unread messages, the badge shows 4, 3 and then 2.
                unreadMessages--;
                await _messagesPageViewModel.ReadMessage(message);
                await JS.InvokeVoidAsync("updateUnreadMessages", unreadMessages);
                message.IsRead = true;

            }
            StateHasChanged();
        }

        /// <summary>
        /// Has the view model sort the shown list by criterion 0 (sender), 1 (subject) or 2 (date)
        /// for the current mode. It then selects the new first row and loads its attachments,
        /// without marking that row read.
        /// </summary>
        private async Task SortMessages(int criteria)
        {
            _messagesToShow = _messagesPageViewModel.SortMessages(criteria, currentDisplayMode, _messagesToShow);
            if (_messagesToShow.Any())
            {
                _selectedRow = _messagesToShow.FirstOrDefault();
                await _messagesPageViewModel.GetMessageAttachments(_selectedRow);
                attachmentsOfMessage = _messagesPageViewModel.messageAttachments;

            }
            StateHasChanged();
        }

        /// <summary>
        /// Runs after the shown list has been rebuilt. It applies the active criterion of the
        /// current mode again and leaves the list unchanged when no criterion is active.
        /// </summary>
        private void MaintainSortedMessages()
        {

            //search for the active criteria
            for (int i = 0; i < _messagesPageViewModel.sortOrderMatrix.GetLength(0); i++)
            {
                //maintain the order because the list has been reseted
                if (_messagesPageViewModel.sortOrderMatrix[i, (int)currentDisplayMode] != 0)
                {
                    var sortOrder = _messagesPageViewModel.sortOrderMatrix[i, (int)currentDisplayMode];
                    // ToggleSortOrder is applied to the stored order before SortMessages reruns
                    // the same criterion. This pairing is what the comment above ties to keeping
                    // the order after the list is reset.
                    sortOrder = _messagesPageViewModel.ToggleSortOrder(sortOrder);
                    _messagesPageViewModel.sortOrderMatrix[i, (int)currentDisplayMode] = sortOrder;
                    SortMessages(i);


                    break;
                }
            }
        }
        /// <summary>
        /// Returns selectedRowTable for the row equal to the table's SelectedItem and records that
        /// row's index. Every other row gets no extra class.
        /// </summary>
        private string SelectedRowClassFunc(MessageHeaderDto element, int rowNumber)
        {
            if (mudTable.SelectedItem != null && mudTable.SelectedItem.Equals(element))
            {
                selectedRowNumber = rowNumber;
                return "selectedRowTable";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps criterion 0, 1 or 2 to the sort button label. When called from the menu with a
        /// criterion different from the current label, it sorts first. Any other id does nothing.
        /// </summary>
        private async Task SetButtonText(int id, bool fromMenu)
        {
            switch (id)
            {
                case 0:
                    // Checking the old label first stops a repeated menu choice from re-sorting,
                    // since SortMessages may change the direction.
                    if (fromMenu && _buttonText != "BySender")
                    {
                        await SortMessages(0);
                    }
                    _buttonText = "BySender";
                    break;
                case 1:
                    if (fromMenu && _buttonText != "BySubject")
                    {
                        await SortMessages(1);
                    }
                    _buttonText = "BySubject";
                    break;
                case 2:
                    if (fromMenu && _buttonText != "ByDate")
                    {
                        await SortMessages(2);
                    }
                    _buttonText = "ByDate";
                    break;

            }

        }

        /// <summary>
        /// Flips the view model's ShowMoreFilters flag, which BuildFilters reads to show or hide
        /// the search box and date picker, and swaps the toggle button's label to match.
        /// </summary>
        private async Task ToggleMoreFilters()
        {
            _messagesPageViewModel.ShowMoreFilters = !_messagesPageViewModel.ShowMoreFilters;

            if (_messagesPageViewModel.ShowMoreFilters)
            {
                moreFiltersButtonText = localizer.Keys["Common:ShowLessFilters"];
            }
            else
            {
                moreFiltersButtonText = localizer.Keys["Common:ShowMoreFilters"];
            }
            StateHasChanged();
        }

        #endregion



    }
}
