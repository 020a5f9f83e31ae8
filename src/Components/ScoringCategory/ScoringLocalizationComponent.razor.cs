/*
 * Edits one category translation's Description and HelpNotes through two localized text fields.
 * Each keystroke is written straight into the object the parent passed in, so the parent reads the
 * edited values from its own object rather than from a callback. OnInitialized registers the
 * component with the localizer so the labels follow language changes.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.ScoringCategory
{
    public class ScoringLocalizationComponent : ComponentBase
    {
        /// <summary>
        /// Dereferenced on every render without a check, so it must be set before the first render;
        /// the component changes it in place.
        /// </summary>
        [Parameter]
        public ScoringCategoryLocalizationDto? SelectedTranslatedCategoryLocalization { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "Class", "mt-3");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(4, "div");
                item.AddAttribute(5, "class", "allLabels");
                item.AddContent(6, localizer.Keys["ScoringCategories:Title"]);
                item.CloseElement();

                item.OpenComponent<MudTextField<string>>(8);
                item.AddAttribute(9, "Class", "mt-3");
                // Immediate makes the field push its value on each keystroke instead of when it
                // loses focus.
                item.AddAttribute(10, "Immediate", true);
                item.AddAttribute(11, "Value", SelectedTranslatedCategoryLocalization.Description);
                // Writes into the shared object; the component itself keeps no copy of the text.
                item.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedTranslatedCategoryLocalization.Description = value));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(14);
            builder.AddAttribute(15, "xs", 12);
            builder.AddAttribute(16, "Class", "mt-3");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(18, "div");
                item.AddAttribute(19, "class", "allLabels");
                item.AddContent(20, localizer.Keys["ScoringCategories:HelpNotes"]);
                item.CloseElement();

                item.OpenComponent<MudTextField<string>>(22);
                item.AddAttribute(23, "Class", "mt-3");
                item.AddAttribute(24, "Immediate", true);
                // Four lines turn the help-notes field into a multi-line text area.
                item.AddAttribute(25, "Lines", 4);
                item.AddAttribute(26, "Value", SelectedTranslatedCategoryLocalization.HelpNotes);
                item.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedTranslatedCategoryLocalization.HelpNotes = value));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Registers this component with the localizer so it re-renders when the language
            // changes and the label keys resolve in the new language.
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }
    }
}
