/*
 * Renders a horizontal MudBlazor timeline of the registration wizard's steps and highlights the
 * step the view model is on. BuildRenderTree always lays out steps 1, 2, 3 and 5, adds step 4 only
 * for supplier, service-provider or None party types, and passes each step to RenderStep.
 * RenderStep compares its step with RegistrationViewModel.WizardStep to choose color, size and dot
 * icon. Labels come from the injected localizer, and RegistrationViewModel must be set before
 * rendering.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using VeldaBex.Common.Utilities.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization
{
    public class TimeLine : ComponentBase
    {
        [Parameter] public RegistrationViewModel RegistrationViewModel { get; set; }
        [Inject] private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Comes from an ancestor's cascading value named "TimeLineIcon". If no ancestor supplies
        /// it, it stays empty and the current step's dot shows no icon.
        /// </summary>
        [CascadingParameter(Name = "TimeLineIcon")]
        protected string TimeLineIcon { get; set; } = string.Empty;
        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTimeline>(0);
            builder.AddComponentParameter(1, "TimelineOrientation", TimelineOrientation.Horizontal);
            builder.AddComponentParameter(2, "TimelinePosition", TimelinePosition.Start);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                RenderStep(content, 4, 1, "Wizard:VAT");
                content.AddMarkupContent(5, "\r\n    ");
                RenderStep(content, 6, 2, "Wizard:Information");
                content.AddMarkupContent(7, "\r\n    ");
                RenderStep(content, 8, 3, "Wizard:Address");
                // Step 4 keeps its fixed sequence number 9 whether or not it renders, so the steps
                // around it keep stable sequence numbers. When it is skipped and WizardStep is 4,
                // no item is highlighted.
                if (RegistrationViewModel.PartyTypeId == Enums.PartyType.Supplier
                    || RegistrationViewModel.PartyTypeId == Enums.PartyType.ServiceProvider
                    || RegistrationViewModel.PartyTypeId == Enums.PartyType.None)
                {
                    RenderStep(content, 9, 4, "Wizard:Categories");
                }
                RenderStep(content, 10, 5, "Wizard:Complete");
            }));
            builder.CloseComponent();
        }

        private void RenderStep(RenderTreeBuilder builder, int sequence, int step, string textKey)
        {
            bool isCurrent = RegistrationViewModel.WizardStep == step;

            // The region gives each step its own sequence space, so the inner numbers 0 to 4 can
            // repeat across the calls.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTimelineItem>(0);
            builder.AddComponentParameter(1, "Color", isCurrent ? Color.Primary : Color.Default);
            builder.AddComponentParameter(2, "Size", isCurrent ? Size.Medium : Size.Small);
            builder.AddAttribute(3, "ItemDot", (RenderFragment)(dot =>
            {
                dot.OpenComponent<MudIcon>(0);
                dot.AddComponentParameter(1, "Class", "timelineAirplaneRotate");
                // Other steps get an empty icon. For example, with WizardStep 2 only the second
                // dot shows TimeLineIcon.
                dot.AddComponentParameter(2, "Icon", isCurrent ? TimeLineIcon : "");
                dot.CloseComponent();
            }));
            builder.AddAttribute(4, "ItemContent", (RenderFragment)(itemContent =>
            {
                itemContent.OpenComponent<MudText>(0);
                itemContent.AddComponentParameter(1, "Class", "");
                itemContent.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, localizer.Keys[textKey])));
                itemContent.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
