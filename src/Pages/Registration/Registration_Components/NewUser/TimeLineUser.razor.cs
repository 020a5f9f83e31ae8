/*
 * Draws a horizontal MudBlazor timeline of three fixed stages, labelled by the localizer keys
 * Wizard:VAT, Wizard:UserDetails and Wizard:Complete. It highlights the stage whose position
 * equals UserRegistrationViewModel.WizardStep. The parent supplies the view model as a parameter,
 * while the icon for the highlighted stage comes from a cascading value named TimeLineIcon
 * provided by an ancestor. WizardStep is re-read on each render, so the highlight moves only when
 * this component renders again after the step changes.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewUser
{
    public class TimeLineUser : ComponentBase
    {
        [Parameter]
        public UserRegistrationViewModel UserRegistrationViewModel { get; set; }

        [Inject]
        private ILanguageContainerService? localizer { get; set; }

        /// <summary>
        /// Matched by name to a CascadingValue higher in the tree. If no ancestor supplies it, the
        /// initializer leaves it as an empty string, so the highlighted stage gets an empty icon.
        /// </summary>
        [CascadingParameter(Name = "TimeLineIcon")]
        protected string TimeLineIcon { get; set; } = string.Empty;

        protected override void OnInitialized()
        {
            // Registers this component with the localizer before the label lookups in
            // BuildRenderTree.
            localizer.InitLocalizedComponent(this);

            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Horizontal orientation lays the stages out left to right, and the Start position
            // places the item content on the same side for every item.
            builder.OpenComponent<MudTimeline>(0);
            builder.AddComponentParameter(1, "TimelineOrientation", TimelineOrientation.Horizontal);
            builder.AddComponentParameter(2, "TimelinePosition", TimelinePosition.Start);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(timeline =>
            {
                timeline.OpenComponent<MudTimelineItem>(4);
                // Stage one is highlighted only when WizardStep is exactly 1. For example, with
                // WizardStep 2 this item gets Color.Default and Size.Small while the second item
                // gets Color.Primary and Size.Medium. A WizardStep outside 1 to 3 leaves all three
                // stages unhighlighted.
                timeline.AddComponentParameter(5, "Color", UserRegistrationViewModel.WizardStep == 1 ? Color.Primary : Color.Default);
                timeline.AddComponentParameter(6, "Size", UserRegistrationViewModel.WizardStep == 1 ? Size.Medium : Size.Small);
                timeline.AddAttribute(7, "ItemDot", (RenderFragment)(dot =>
                {
                    dot.OpenComponent<MudIcon>(8);
                    dot.AddComponentParameter(9, "Class", "timelineAirplaneRotate");
                    // Only the highlighted stage shows TimeLineIcon, and the other two dots get an
                    // empty icon string. The timelineAirplaneRotate class is applied to every dot
                    // regardless of step.
                    dot.AddComponentParameter(10, "Icon", UserRegistrationViewModel.WizardStep == 1 ? TimeLineIcon : "");
                    dot.CloseComponent();
                }));
                timeline.AddAttribute(11, "ItemContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(12);
                    content.AddComponentParameter(13, "Class", "");
                    content.AddAttribute(14, "ChildContent", (RenderFragment)(text =>
                    {
                        // The stage label is resolved through the localizer on every render, so it
                        // follows the current language whenever the timeline re-renders.
                        text.AddContent(15, localizer.Keys["Wizard:VAT"]);
                    }));
                    content.CloseComponent();
                }));
                timeline.CloseComponent();
                timeline.AddMarkupContent(16, "\r\n    ");

                // The second stage repeats the first stage's pattern with its own sequence
                // numbers, comparing WizardStep against 2.
                timeline.OpenComponent<MudTimelineItem>(17);
                timeline.AddComponentParameter(18, "Color", UserRegistrationViewModel.WizardStep == 2 ? Color.Primary : Color.Default);
                timeline.AddComponentParameter(19, "Size", UserRegistrationViewModel.WizardStep == 2 ? Size.Medium : Size.Small);
                timeline.AddAttribute(20, "ItemDot", (RenderFragment)(dot =>
                {
                    dot.OpenComponent<MudIcon>(21);
                    dot.AddComponentParameter(22, "Class", "timelineAirplaneRotate");
                    dot.AddComponentParameter(23, "Icon", UserRegistrationViewModel.WizardStep == 2 ? TimeLineIcon : "");
                    dot.CloseComponent();
                }));
                timeline.AddAttribute(24, "ItemContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(25);
                    content.AddComponentParameter(26, "Class", "");
                    content.AddAttribute(27, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(28, localizer.Keys["Wizard:UserDetails"]);
                    }));
                    content.CloseComponent();
                }));
                timeline.CloseComponent();
                timeline.AddMarkupContent(29, "\r\n    ");

                // The third and last stage compares against 3. No whitespace markup follows it, so
                // nothing trails the final item.
                timeline.OpenComponent<MudTimelineItem>(30);
                timeline.AddComponentParameter(31, "Color", UserRegistrationViewModel.WizardStep == 3 ? Color.Primary : Color.Default);
                timeline.AddComponentParameter(32, "Size", UserRegistrationViewModel.WizardStep == 3 ? Size.Medium : Size.Small);
                timeline.AddAttribute(33, "ItemDot", (RenderFragment)(dot =>
                {
                    dot.OpenComponent<MudIcon>(34);
                    dot.AddComponentParameter(35, "Class", "timelineAirplaneRotate");
                    dot.AddComponentParameter(36, "Icon", UserRegistrationViewModel.WizardStep == 3 ? TimeLineIcon : "");
                    dot.CloseComponent();
                }));
                timeline.AddAttribute(37, "ItemContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(38);
                    content.AddComponentParameter(39, "Class", "");
                    content.AddAttribute(40, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(41, localizer.Keys["Wizard:Complete"]);
                    }));
                    content.CloseComponent();
                }));
                timeline.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
