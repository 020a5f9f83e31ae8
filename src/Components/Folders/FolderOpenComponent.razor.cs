/*
 * Renders one attachment-category folder tile, or a placeholder tile for adding a new category
 * when no category is passed. OnParametersSetAsync picks the category's localization for the
 * current UI culture and stores it in a field, and both render helpers read that field. The header
 * shows the description, a file count and an action menu. The status row shows a public/private
 * tooltip and a folder image. The menu items pass the current category to the parent's OnUpload,
 * OnEdit and OnDelete callbacks, and the parent does the actual work. IsFromCompanySupplierTab
 * hides the menu entirely, and IsSupplier reduces it to the upload item.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Blazored.SessionStorage;
using AutoMapper;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;


namespace VeldaBex.Portal.Components.Folders
{
    public class FolderOpenComponent : ComponentBase
    {

        [Parameter]
        public AttachmentCategoryDTO? CustomerCategoryViewModel { get; set; }

        [Parameter]
        public EventCallback<AttachmentCategoryDTO> OnEdit { get; set; }
        [Parameter]
        public EventCallback<AttachmentCategoryDTO> OnUpload { get; set; }
        [Parameter]
        public EventCallback<AttachmentCategoryDTO> OnDelete { get; set; }
        [Parameter]
        public bool IsSupplier { get; set; }

        [Parameter]
        public bool IsFromCompanySupplierTab { get; set; }
        [Parameter]
        public int BadgeCount { get; set; }
        /// <summary>
        /// Holds the localization shown in the header and tooltip, and is replaced each time
        /// parameters are set. The render helpers still check it for null before reading it.
        /// </summary>
        private AttachmentCategoryLocalizationDto _currentCustomerCategoriesLocalizationViewModel = new AttachmentCategoryLocalizationDto();

        [Inject] private ILanguageContainerService localizer { get; set; }
        /// <summary>
        /// Picks the localization matching the current UI culture's two-letter code; if none
        /// matches, an empty localization takes its place, so the title renders blank rather than
        /// the previous category's.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            localizer.InitLocalizedComponent(this);
            _currentCustomerCategoriesLocalizationViewModel = new AttachmentCategoryLocalizationDto();

            if (CustomerCategoryViewModel != null)
            {
                var langCode = string.Empty;
                // Takes the first two characters of the culture name, so "de-DE" becomes "de".
                // That value is then compared exactly with LanguageCode, so a category that stores
                // "de-DE" would not match. The culture name must be at least two characters long
                // for Substring to succeed.
                var langsm = localizer.CurrentCulture.Name.ToString().Substring(0, 2);
                // An exact match sets langCode; with no match, langCode stays empty, the next step
                // is skipped and the freshly created empty localization remains in place.
                if (CustomerCategoryViewModel.Localizations.Where(c => c.LanguageCode == langsm).FirstOrDefault() != null)
                {
                    langCode = CustomerCategoryViewModel.Localizations.Where(c => c.LanguageCode == langsm).FirstOrDefault().LanguageCode;
                }

                if (!string.IsNullOrEmpty(langCode))
                {
                    // This second lookup compares trimmed codes, and it returns the first
                    // localization whose trimmed code equals the code found above.
                    _currentCustomerCategoriesLocalizationViewModel = CustomerCategoryViewModel.Localizations.Where(c => c.LanguageCode.ToString().Trim() == langCode.Trim()).FirstOrDefault();
                }
            }
            // Runs on every parameter change, so an edited category passed later shows its new
            // texts.
            StateHasChanged();
        }

        /// <summary>
        /// Edit, Upload and Delete only forward the current category to the parent's callback.
        /// Upload also re-renders this tile once the parent's handler has finished.
        /// </summary>
        private async Task Edit()
        {
            await OnEdit.InvokeAsync(CustomerCategoryViewModel);
        }
        private async Task Upload()
        {
            await OnUpload.InvokeAsync(CustomerCategoryViewModel);
            StateHasChanged();
        }
        private async Task Delete()
        {
            await OnDelete.InvokeAsync(CustomerCategoryViewModel);
        }

        private string _folderOpen = "<path d=\"M10 30 L40 30 L50 20 L90 20 L90 80 L10 80 Z\" fill=\"#FFD700\" stroke=\"#E0C000\" stroke-width=\"2\"/>";

        /// <summary>
        /// The two branches use separate sequence ranges: 0 to 74 for a real category, including
        /// the helpers' 10 to 42 and 50 to 74, and 75 to 101 for the placeholder. The early return
        /// keeps the placeholder from also rendering when a category is present.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (CustomerCategoryViewModel != null)
            {
                builder.OpenComponent<MudItem>(0);
                builder.AddComponentParameter(1, "Class", "");
                builder.AddComponentParameter(2, "Style", "width:100%;");
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudStack>(4);
                    item.AddComponentParameter(5, "Row", true);
                    item.AddComponentParameter(6, "Style", "width:100%");
                    item.AddComponentParameter(7, "Justify", Justify.SpaceBetween);
                    item.AddComponentParameter(8, "AlignItems", AlignItems.Start);
                    // The method group is cast to RenderFragment, so RenderCategoryHeader writes
                    // into the child builder of this stack.
                    item.AddAttribute(9, "ChildContent", (RenderFragment)RenderCategoryHeader);
                    item.CloseComponent();
                    item.AddMarkupContent(43, "\r\n\r\n\r\n        ");
                    item.OpenComponent<MudStack>(44);
                    item.AddComponentParameter(45, "Row", true);
                    item.AddComponentParameter(46, "Style", "width:100%");
                    item.AddComponentParameter(47, "Justify", Justify.SpaceBetween);
                    item.AddComponentParameter(48, "AlignItems", AlignItems.End);
                    item.AddAttribute(49, "ChildContent", (RenderFragment)RenderCategoryStatus);
                    item.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            // With no category, the tile shows a localized "add new category" title and image, and
            // it offers no menu or callbacks.
            builder.OpenComponent<MudItem>(75);
            builder.AddComponentParameter(76, "Class", "");
            builder.AddComponentParameter(77, "Style", "width:100%;");
            builder.AddAttribute(78, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(79);
                item.AddComponentParameter(80, "Row", true);
                item.AddComponentParameter(81, "Style", "width:100%");
                item.AddComponentParameter(82, "Justify", Justify.SpaceBetween);
                item.AddComponentParameter(83, "AlignItems", AlignItems.Start);
                item.AddAttribute(84, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudStack>(85);
                    row.AddComponentParameter(86, "Justify", Justify.FlexStart);
                    row.AddComponentParameter(87, "Spacing", 1);
                    row.AddComponentParameter(88, "Style", "height: 70px;");
                    row.AddAttribute(89, "ChildContent", (RenderFragment)(titles =>
                    {
                        titles.OpenComponent<MudText>(90);
                        titles.AddComponentParameter(91, "Style", "font-weight:700; font-size:16px; line-height:24px;");
                        titles.AddAttribute(92, "ChildContent", (RenderFragment)(text => text.AddContent(93, localizer.Keys["Attachments:AddNewCategory"])));
                        titles.CloseComponent();
                    }));
                    row.CloseComponent();
                }));
                item.CloseComponent();
                item.AddMarkupContent(94, "\r\n\r\n\r\n        ");
                item.OpenComponent<MudStack>(95);
                item.AddComponentParameter(96, "Row", true);
                item.AddComponentParameter(97, "Style", "width:100%");
                item.AddComponentParameter(98, "Justify", Justify.FlexEnd);
                item.AddComponentParameter(99, "AlignItems", AlignItems.End);
                item.AddAttribute(100, "ChildContent", (RenderFragment)(row => row.AddMarkupContent(101, "<img src=\"/Images/user-folder-Addnew.png\">")));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderCategoryHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(10);
            builder.AddComponentParameter(11, "Justify", Justify.FlexStart);
            builder.AddComponentParameter(12, "Spacing", 1);
            builder.AddComponentParameter(13, "Style", "height: 70px;");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(titles =>
            {
                titles.OpenComponent<MudText>(15);
                titles.AddComponentParameter(16, "Style", "font-weight:700; font-size:16px; line-height:24px; text-align: left;");
                // Falls back to an empty string when the localization field is null. It shows a
                // blank title, not an error, when no matching language was found.
                titles.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, _currentCustomerCategoriesLocalizationViewModel != null ? _currentCustomerCategoriesLocalizationViewModel.Description : "")));
                titles.CloseComponent();
                titles.AddMarkupContent(19, "\r\n\r\n                ");
                titles.OpenComponent<MudText>(20);
                titles.AddComponentParameter(21, "Style", "font-weight:400; font-size:14px; line-height:24px; text-align: left;");
                titles.AddAttribute(22, "ChildContent", (RenderFragment)(text =>
                {
                    // Writes the count, a space and the localized word as three content frames;
                    // for example, BadgeCount 3 produces "3 " followed by the Files text.
                    text.AddContent(23, BadgeCount);
                    text.AddContent(24, " ");
                    text.AddContent(25, localizer.Keys["Attachments:Files"]);
                }));
                titles.CloseComponent();
            }));
            builder.CloseComponent();

            // On the company supplier tab no menu is rendered at all; elsewhere Upload always
            // appears, and Edit and Delete only when IsSupplier is false.
            if (!IsFromCompanySupplierTab)
            {
                builder.OpenComponent<MudMenu>(26);
                builder.AddComponentParameter(27, "Style", "position: relative;left: 0px;top: -5px;;display: block;align-self: start; font-weight:600;");
                builder.AddComponentParameter(28, "Size", Size.Small);
                builder.AddComponentParameter(29, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>");
                builder.AddAttribute(30, "ChildContent", (RenderFragment)(menu =>
                {
                    menu.OpenComponent<MudMenuItem>(31);
                    menu.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Upload));
                    menu.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, localizer.Keys["Attachments:UploadFile"])));
                    menu.CloseComponent();

                    if (!IsSupplier)
                    {
                        menu.OpenComponent<MudMenuItem>(35);
                        menu.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Edit));
                        menu.AddAttribute(37, "ChildContent", (RenderFragment)(text => text.AddContent(38, localizer.Keys["Attachments:EditCategory"])));
                        menu.CloseComponent();

                        menu.OpenComponent<MudMenuItem>(39);
                        menu.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                        menu.AddAttribute(41, "ChildContent", (RenderFragment)(text => text.AddContent(42, localizer.Keys["Attachments:DeleteCategory"])));
                        menu.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }
        }

        private void RenderCategoryStatus(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTooltip>(50);
            builder.AddComponentParameter(51, "Color", Color.Primary);
            builder.AddComponentParameter(52, "Placement", Placement.Start);
            builder.AddAttribute(53, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudIconButton>(54);
                tooltip.AddComponentParameter(55, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>");
                tooltip.AddComponentParameter(56, "Color", Color.Primary);
                tooltip.CloseComponent();
            }));
            builder.AddAttribute(57, "TooltipContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudItem>(58);
                tooltip.AddComponentParameter(59, "Style", "max-width:300px; text-align:left;");
                tooltip.AddAttribute(60, "ChildContent", (RenderFragment)(content =>
                {
                    // InternalUseOnly picks the bold label: the private-folder text when true, the
                    // public-folder text otherwise.
                    if (CustomerCategoryViewModel.InternalUseOnly)
                    {
                        content.OpenElement(61, "div");
                        content.OpenElement(62, "b");
                        content.AddContent(63, localizer.Keys["Attachments:PrivateFolder"]);
                        content.CloseElement();
                        content.CloseElement();
                    }
                    else
                    {
                        content.OpenElement(64, "div");
                        content.OpenElement(65, "b");
                        content.AddContent(66, localizer.Keys["Attachments:PublicFolder"]);
                        content.CloseElement();
                        content.CloseElement();
                    }

                    if (_currentCustomerCategoriesLocalizationViewModel != null && !string.IsNullOrEmpty(_currentCustomerCategoriesLocalizationViewModel.HelpNotes))
                    {
                        var helpNotes = _currentCustomerCategoriesLocalizationViewModel.HelpNotes;
                        // Notes longer than 197 characters are cut to 197 and followed by "...",
                        // so the tooltip text is at most 200 characters. A 250-character note
                        // shows 197 characters plus the ellipsis, while a note of exactly 197
                        // characters is shown whole.
                        var toolbarText = helpNotes.Length > 197 ? helpNotes.Substring(0, 197) + "..." : helpNotes;

                        content.OpenComponent<MudText>(67);
                        content.AddComponentParameter(68, "Style", "font-size:12px;");
                        content.AddAttribute(69, "ChildContent", (RenderFragment)(text => text.AddContent(70, toolbarText)));
                        content.CloseComponent();
                    }
                }));
                tooltip.CloseComponent();
            }));
            builder.CloseComponent();

            // A null SupplierCanDownload is written back as false on the parameter object, so the
            // .Value reads below always have a value. Because the DTO is a shared reference, the
            // parent sees the change too.
            if (!CustomerCategoryViewModel.SupplierCanDownload.HasValue)
            {
                CustomerCategoryViewModel.SupplierCanDownload = false;
            }

            // The image follows from two flags: internal with download shows CanDownload, internal
            // without download shows locked, public with download shows CanDownload, and public
            // without download shows open.
            if (CustomerCategoryViewModel.InternalUseOnly)
            {
                if (CustomerCategoryViewModel.SupplierCanDownload.Value)
                {
                    builder.AddMarkupContent(71, "<img src=\"/Images/user-folder-CanDownload.png\">");
                }
                else
                {
                    builder.AddMarkupContent(72, "<img src=\"/Images/user-folder-locked.png\">");
                }
            }
            else if (CustomerCategoryViewModel.SupplierCanDownload.Value)
            {
                builder.AddMarkupContent(73, "<img src=\"/Images/user-folder-CanDownload.png\">");
            }
            else
            {
                builder.AddMarkupContent(74, "<img src=\"/Images/user-folder-open.png\">");
            }
        }
        }
        
    }
