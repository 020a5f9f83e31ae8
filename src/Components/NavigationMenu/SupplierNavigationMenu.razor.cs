/*
 * Builds the supplier navigation as a flat sequence of items: home, an optional registry link,
 * messages, company, users, an attachments drop-down, CPV categories and a help link opened in a
 * new tab. Two items change form according to counts passed in by the parent. Messages gains a
 * warning badge when unreadMessages is non-zero. Users gains an error badge inside a tooltip when
 * there are pending users and the user is a profile admin. Labels come from the injected
 * localizer, which is bound in OnInitializedAsync. The registry link depends on the inherited
 * showRegistry flag.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Portal.Components.NavMenuItem;
using VeldaBex.Portal.Helpers;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.NavigationMenu
{
    public class SupplierNavigationMenu : MyModulesComponentBase
    {
        /// <summary>
        /// Defaults to a new UserDto, so when the parent omits it, the IsProfileAdmin check reads
        /// that default instance.
        /// </summary>
        [Parameter]
        public UserDto User { get; set; } = new();
        /// <summary>
        /// Zero gives a plain Messages link. Any other value, negative included, wraps the link in
        /// a badge that shows the number.
        /// </summary>
        [Parameter]
        public int unreadMessages { get; set; }
        [Parameter]
        public int PendingUserCount { get; set; }
        /// <summary>
        /// Runs before the first BuildRenderTree, so the localizer is bound before any label
        /// lookup.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
        }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject] private ILanguageContainerService localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Home is rendered unconditionally and always comes first.
            builder.OpenComponent<NavMenuItem.NavMenuItem>(0);
            builder.AddComponentParameter(1, "GoTo", "/dashboard");
            builder.AddComponentParameter(2, "Text", localizer.Keys["NavMenu:Home"]);
            builder.CloseComponent();

            // When showRegistry is false, sequence numbers 3 to 5 are skipped while later items
            // keep their fixed numbers, which lets the diff align them.
            if (showRegistry)
            {
                builder.OpenComponent<NavMenuItem.NavMenuItem>(3);
                builder.AddComponentParameter(4, "GoTo", "/suppliers-registry");
                builder.AddComponentParameter(5, "Text", localizer.Keys["Registry:QualificationSystem"]);
                builder.CloseComponent();
            }

            // Both branches render the same messages link. For example, with 0 the link is bare;
            // with 3, it sits inside a warning badge showing 3 at its top-right corner.
            if (unreadMessages == 0)
            {
                builder.OpenComponent<NavMenuItem.NavMenuItem>(6);
                builder.AddComponentParameter(7, "GoTo", "/messages");
                builder.AddComponentParameter(8, "Text", localizer["NavMenu:Messages"]);
                builder.CloseComponent();
            }
            else
            {
                // Content receives the integer count itself. Overlap places the badge over the
                // link rather than beside it.
                builder.OpenComponent<MudBadge>(9);
                builder.AddComponentParameter(10, "id", "badgeid");
                builder.AddComponentParameter(11, "Color", Color.Warning);
                builder.AddComponentParameter(12, "Overlap", true);
                builder.AddComponentParameter(13, "Content", unreadMessages);
                builder.AddComponentParameter(14, "Origin", Origin.TopRight);
                builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(badgeBuilder =>
                {
                    badgeBuilder.OpenComponent<NavMenuItem.NavMenuItem>(16);
                    badgeBuilder.AddComponentParameter(17, "GoTo", "/messages");
                    badgeBuilder.AddComponentParameter(18, "Text", localizer["NavMenu:Messages"]);
                    badgeBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<NavMenuItem.NavMenuItem>(19);
            builder.AddComponentParameter(20, "GoTo", "/supplierinfo");
            builder.AddComponentParameter(21, "Text", localizer.Keys["NavMenu:Company"]);
            builder.CloseComponent();

            // Both conditions are required for the badge. A non-admin with 5 pending users, or an
            // admin with 0, gets the plain Users link from the else branch.
            if (PendingUserCount > 0 && User.IsProfileAdmin)
            {
                builder.OpenComponent<MudTooltip>(22);
                builder.AddComponentParameter(23, "id", "tooltipuserid");
                builder.AddComponentParameter(24, "Placement", Placement.Right);
                builder.AddComponentParameter(25, "Text", localizer.Keys["Company:PendingUsers"]);
                builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<MudBadge>(27);
                    tooltipBuilder.AddComponentParameter(28, "id", "badgeuserid");
                    tooltipBuilder.AddComponentParameter(29, "Color", Color.Error);
                    tooltipBuilder.AddComponentParameter(30, "Overlap", true);
                    tooltipBuilder.AddComponentParameter(31, "Origin", Origin.TopRight);
                    tooltipBuilder.AddComponentParameter(32, "Bordered", true);
                    // Unlike the messages badge, this badge gets no Content; Icon supplies raw SVG
                    // path markup instead.
                    tooltipBuilder.AddComponentParameter(33, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7.58 4.08L6.15 2.65C3.75 4.48 2.17 7.3 2.03 10.5h2c.15-2.65 1.51-4.97 3.55-6.42zm12.39 6.42h2c-.15-3.2-1.73-6.02-4.12-7.85l-1.42 1.43c2.02 1.45 3.39 3.77 3.54 6.42zM18 11c0-3.07-1.64-5.64-4.5-6.32V4c0-.83-.67-1.5-1.5-1.5s-1.5.67-1.5 1.5v.68C7.63 5.36 6 7.92 6 11v5l-2 2v1h16v-1l-2-2v-5zm-6 11c.14 0 .27-.01.4-.04.65-.14 1.18-.58 1.44-1.18.1-.24.15-.5.15-.78h-4c.01 1.1.9 2 2.01 2z\"/>");
                    tooltipBuilder.AddComponentParameter(34, "ChildContent", (RenderFragment)(badgeBuilder =>
                    {
                        badgeBuilder.OpenComponent<NavMenuItem.NavMenuItem>(35);
                        badgeBuilder.AddComponentParameter(36, "GoTo", "/supplierusers");
                        badgeBuilder.AddComponentParameter(37, "Text", localizer.Keys["NavMenu:Users"]);
                        badgeBuilder.CloseComponent();
                    }));
                    tooltipBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<NavMenuItem.NavMenuItem>(38);
                builder.AddComponentParameter(39, "GoTo", "/supplierusers");
                builder.AddComponentParameter(40, "Text", localizer.Keys["NavMenu:Users"]);
                builder.CloseComponent();
            }

            // The attachment entries navigate through their Href values, not click handlers.
            builder.OpenComponent<MudMenu>(41);
            builder.AddComponentParameter(42, "id", "mainMenuSelect");
            builder.AddComponentParameter(43, "Label", localizer.Keys["NavMenu:Attachments"]);
            builder.AddComponentParameter(44, "Class", "mainMenuSelect");
            // The menu opens on a left click on the label.
            builder.AddComponentParameter(45, "ActivationEvent", MouseEvent.LeftClick);
            builder.AddComponentParameter(46, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(47, "TransformOrigin", Origin.TopCenter);
            builder.AddComponentParameter(48, "EndIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7 10l5 5 5-5z\"/>");
            builder.AddComponentParameter(49, "ChildContent", (RenderFragment)(menuBuilder =>
            {
                menuBuilder.OpenComponent<MudMenuItem>(50);
                menuBuilder.AddComponentParameter(51, "Style", "max-width:135px;");
                menuBuilder.AddComponentParameter(52, "Href", "/attachment");
                menuBuilder.AddComponentParameter(53, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.AddContent(54, localizer.Keys["NavMenu:AttachmentsSettings"]);
                }));
                menuBuilder.CloseComponent();

                menuBuilder.OpenComponent<MudMenuItem>(55);
                menuBuilder.AddComponentParameter(56, "Style", "max-width:135px;");
                menuBuilder.AddComponentParameter(57, "Href", "/expirationattachments");
                menuBuilder.AddComponentParameter(58, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.AddContent(59, localizer.Keys["NavMenu:ExpirationAttachments"]);
                }));
                menuBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<NavMenuItem.NavMenuItem>(60);
            builder.AddComponentParameter(61, "GoTo", "/cpvcategories");
            builder.AddComponentParameter(62, "Text", localizer["NavMenu:CPVCategories"]);
            builder.CloseComponent();

            // Takes the language part of the current culture name, so "it-IT" gives "it". A
            // neutral name with no dash, such as "en", is returned whole by Split.
            var lang = localizer.CurrentCulture.Name.Split('-')[0];
            builder.OpenComponent<NavMenuItem.NavMenuItem>(63);
            // Opens in a new tab; lang is appended to the URL as the language query value.
            builder.AddComponentParameter(64, "ToNewTab", true);
            builder.AddComponentParameter(65, "GoTo", "https://support.vendor.example/kb/section/19/?language=" + lang);
            builder.AddComponentParameter(66, "Text", localizer.Keys["NavMenu:FrequentQuestions"]);
            builder.CloseComponent();
        }
    }
}
