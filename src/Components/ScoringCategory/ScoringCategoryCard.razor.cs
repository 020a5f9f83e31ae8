/*
 * Shows one scoring category as a tile. When a category is set, the tile has a large icon, a menu
 * whose Edit and Delete items hand the category back to the parent through OnEdit or OnDelete, and
 * the description in the current UI language below it. When no category is set, it shows a faded
 * icon under an add badge and an "Add New" caption instead. OnParametersSetAsync picks the
 * translation on every parameter change and keeps it in a field that BuildRenderTree reads.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.ScoringCategory
{
    public class ScoringCategoryCard : ComponentBase
    {
        /// <summary>
        /// SVG path markup passed as the Icon parameter of the MudBlazor components below; the
        /// folder icon is used in both looks of the card.
        /// </summary>
        private const string FolderIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2h-8l-2-2z\"/>";
        private const string MenuIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";
        private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

        /// <summary>
        /// Null switches the card to its add-new look; the parent's OnEdit and OnDelete callbacks
        /// receive this same object.
        /// </summary>
        [Parameter]
        public ScoringCategoryDto? CustomerCategoryViewModel { get; set; }

        [Parameter]
        public EventCallback<ScoringCategoryDto?> OnEdit { get; set; }

        [Parameter]
        public EventCallback<ScoringCategoryDto?> OnDelete { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Translation shown under the icon; it starts as a fresh DTO, so the first render and any
        /// category without a matching language show whatever description a new DTO holds.
        /// </summary>
        private ScoringCategoryLocalizationDto _currentCustomerCategoriesLocalizationViewModel = new ScoringCategoryLocalizationDto();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The two looks are exclusive: the early return below keeps the add-new markup out
            // whenever a category is set.
            if (CustomerCategoryViewModel != null)
            {
                builder.OpenComponent<MudStack>(0);
                builder.AddAttribute(1, "Row", true);
                builder.AddAttribute(2, "Spacing", 0);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudIcon>(4);
                    stack.AddAttribute(5, "Style", "font-size: 6rem;");
                    stack.AddAttribute(6, "Icon", FolderIcon);
                    stack.AddAttribute(7, "Color", Color.Secondary);
                    stack.CloseComponent();

                    // The style pulls the menu 22px left and 4px down, toward the icon beside it
                    // in the row, and aligns it to the top of the row.
                    stack.OpenComponent<MudMenu>(9);
                    stack.AddAttribute(10, "Style", "position: relative;left: -22px;top: 4px;display: block;align-self: start;");
                    stack.AddAttribute(11, "Size", Size.Small);
                    stack.AddAttribute(12, "Icon", MenuIcon);
                    stack.AddAttribute(13, "ChildContent", (RenderFragment)(menu =>
                    {
                        menu.OpenComponent<MudMenuItem>(14);
                        // Creating the callback with this as receiver makes the card re-render
                        // after the handler finishes.
                        menu.AddAttribute(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Edit));
                        menu.AddAttribute(16, "ChildContent", (RenderFragment)(item => item.AddContent(17, "Edit")));
                        menu.CloseComponent();

                        menu.OpenComponent<MudMenuItem>(19);
                        menu.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                        menu.AddAttribute(21, "ChildContent", (RenderFragment)(item => item.AddContent(22, "Delete")));
                        menu.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(23);
                builder.AddAttribute(24, "Style", "font-size:14px;");
                builder.AddAttribute(25, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(26, _currentCustomerCategoriesLocalizationViewModel != null ? _currentCustomerCategoriesLocalizationViewModel.Description : "")));
                builder.CloseComponent();
                return;
            }

            // Add-new look: the badge sits over the bottom-right of a half-transparent folder
            // icon.
            builder.OpenComponent<MudBadge>(27);
            builder.AddAttribute(28, "Origin", Origin.BottomRight);
            builder.AddAttribute(29, "Icon", AddIcon);
            builder.AddAttribute(30, "Color", Color.Primary);
            builder.AddAttribute(31, "Overlap", true);
            builder.AddAttribute(32, "Class", "mt-4");
            builder.AddAttribute(33, "ChildContent", (RenderFragment)(badge =>
            {
                badge.OpenComponent<MudIcon>(34);
                badge.AddAttribute(35, "Style", "font-size: 6rem; opacity: .5;");
                badge.AddAttribute(36, "Icon", FolderIcon);
                badge.AddAttribute(37, "Color", Color.Secondary);
                badge.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(38);
            builder.AddAttribute(39, "Style", "font-size:14px;");
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(text => text.AddContent(41, "Add New")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Picks the translation whose language code matches the first two letters of the current
        /// UI culture, e.g. "de-DE" gives "de", on every parameter change, so a card handed another
        /// category shows that one's description.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Reset first so a card handed a new category, or none, never keeps the previous
            // category's translation.
            _currentCustomerCategoriesLocalizationViewModel = new ScoringCategoryLocalizationDto();
            if (CustomerCategoryViewModel != null)
            {
                var langCode = string.Empty;
                // Only the first two characters of the culture name are used, so regional variants
                // share one translation; the name must have at least two characters.
                var langsm = localizer.CurrentCulture.Name.ToString().Substring(0, 2);
                // Exact match on the two-letter code, and the first matching entry wins. No match
                // leaves langCode empty and the blank translation in place.
                if (CustomerCategoryViewModel.ScoringCategoryLocalizations.Where(c => c.LanguageCode == langsm).FirstOrDefault() != null)
                    langCode = CustomerCategoryViewModel.ScoringCategoryLocalizations.Where(c => c.LanguageCode == langsm).FirstOrDefault()!.LanguageCode;
                if (!string.IsNullOrEmpty(langCode))
                {
                    // Looks the entry up again with both codes trimmed; since langCode came from
                    // an exact match, a matching entry exists here.
                    _currentCustomerCategoriesLocalizationViewModel = CustomerCategoryViewModel.ScoringCategoryLocalizations.Where(c => c.LanguageCode.ToString().Trim() == langCode.Trim()).FirstOrDefault()!;
                }
            }
            // Re-renders once the chosen translation is set.
            StateHasChanged();
        }

        /// <summary>
        /// Reachable only from the menu, which is rendered only while a category is set.
        /// </summary>
        private async Task Edit()
        {
            await OnEdit.InvokeAsync(CustomerCategoryViewModel);
        }

        private async Task Delete()
        {
            await OnDelete.InvokeAsync(CustomerCategoryViewModel);
        }
    }
}
