/*
 * Builds the card's render tree by hand, as a paper with a header row and one block per news item.
 * The header row holds HeaderText and, only when Count is not null, a chip with that number. For
 * each item it picks the localization whose language code equals the part of the current culture
 * name before the first hyphen. When no localization matches, the subject shows a fallback text
 * and the body is empty. Dates and texts follow the localizer's current culture on every render.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.Portal.Components.Card
{
    /// <summary>
    /// Card with a header and each given announcement in the current language; on the supplier
    /// dashboard when there are no open tasks.
    /// </summary>
    public class CardInfoNews : ComponentBase
    {
        [Inject]
        private ILanguageContainerService localizer { get; set; }

        [Parameter]
        public string HeaderText { get; set; } = string.Empty;

        [Parameter]
        public List<InfoNewAdminDto> OrgNews { get; set; } = new();

        /// <summary>Shown beside the header when set.</summary>
        protected virtual int? Count => null;

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The numbers passed to the builder are Blazor sequence numbers that it uses to
            // compare renders, so each must stay fixed to its place in the code.
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "pa-6 mudPaperIndex");
            builder.AddComponentParameter(2, "Elevation", 1);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenElement(4, "div");
                paper.AddAttribute(5, "class", "d-flex flex-row align-center justify-space-between");
                paper.OpenComponent<MudText>(6);
                paper.AddComponentParameter(7, "Typo", Typo.h6);
                paper.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, HeaderText)));
                paper.CloseComponent();
                // Count is null in this class, so only a subclass that overrides it makes the chip
                // appear.
                if (Count is not null)
                {
                    paper.OpenComponent<MudChip<string>>(10);
                    paper.AddComponentParameter(11, "Color", Color.Primary);
                    paper.AddComponentParameter(12, "Text", Count.ToString());
                    paper.CloseComponent();
                }
                paper.CloseElement();
                // An empty list renders the header row alone. Every item reuses sequence numbers
                // 13 to 24 and has no key, so Blazor matches the item blocks by position.
                foreach (var news in OrgNews)
                {
                    // For example, a culture of de-CH looks for code de, and a culture with no
                    // hyphen is compared whole. FirstOrDefault takes the first match, so with
                    // duplicate languages the later ones are never shown.
                    var localization = news.Localizations.FirstOrDefault(l => l.Language.Code == localizer.CurrentCulture.Name.Split('-')[0]);
                    paper.OpenElement(13, "div");
                    paper.AddAttribute(14, "class", "pt-4");
                    paper.OpenComponent<MudText>(15);
                    paper.AddComponentParameter(16, "Typo", Typo.subtitle1);
                    // Without a localization, the subject comes from the
                    // Common:NoLocalizationAvaliable key, spelled as the key is spelled.
                    paper.AddAttribute(17, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(18, localization?.Subject ?? localizer.Keys["Common:NoLocalizationAvaliable"])));
                    paper.CloseComponent();
                    paper.OpenComponent<MudText>(19);
                    paper.AddComponentParameter(20, "Typo", Typo.caption);
                    // Format "d" is the short date pattern of the current culture, so the same
                    // date reads differently per language.
                    paper.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, news.CreatedAt.ToString("d", localizer.CurrentCulture))));
                    paper.CloseComponent();
                    paper.OpenElement(23, "div");
                    // The cast to MarkupString makes Blazor insert the body as raw HTML rather
                    // than encoded text, and a missing localization renders an empty div.
                    paper.AddContent(24, (MarkupString)(localization?.Body ?? string.Empty));
                    paper.CloseElement();
                    paper.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }
}
