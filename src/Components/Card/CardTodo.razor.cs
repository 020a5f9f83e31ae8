using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.Card
{
    public class CardTodo : ComponentBase
    {
        [Inject] ILanguageContainerService localizer { get; set; }
        [Parameter] public string HeaderText { get; set; } = string.Empty;
        [Parameter] public CountDto TodoContent { get; set; } = new CountDto();
        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            // The item spans the full 12-column row on extra-small screens and 3 of 12 columns, a
            // quarter of the row, from the sm breakpoint up.
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "sm", 3);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudCard>(4);
                itemBuilder.AddComponentParameter(5, "Class", "cardCss");
                // Elevation 0 removes MudCard's shadow, leaving the card's look to the cardCss
                // class.
                itemBuilder.AddComponentParameter(6, "Elevation", 0);
                itemBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<MudCardHeader>(8);
                    cardBuilder.AddAttribute(9, "CardHeaderContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<MudText>(10);
                        headerBuilder.AddComponentParameter(11, "Class", "cardHeaderTextColor");
                        headerBuilder.AddComponentParameter(12, "Typo", Typo.h6);
                        headerBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(14, HeaderText)));
                        headerBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();

                    cardBuilder.OpenComponent<MudCardContent>(15);
                    cardBuilder.AddComponentParameter(16, "Class", "cardContentCss");
                    cardBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<MudStack>(18);
                        contentBuilder.AddComponentParameter(19, "Spacing", 3);
                        contentBuilder.AddComponentParameter(20, "Justify", Justify.Center);
                        contentBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(stackBuilder =>
                        {
                            if (TodoContent != null)
                            {
                                stackBuilder.OpenComponent<MudTimeline>(22);
                                stackBuilder.AddComponentParameter(23, "TimelinePosition", TimelinePosition.Right);
                                stackBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(timelineBuilder =>
                                {
                                    // Each call gets its own sequence number, 25 to 30, which
                                    // RenderTodoItem uses to open a region. The label lookup runs
                                    // on every render, so the text is read from the language
                                    // container each time.
                                    RenderTodoItem(timelineBuilder, 25, localizer.Keys["Index:PendingOrganizations"], TodoContent.PendingOrganizations);
                                    RenderTodoItem(timelineBuilder, 26, localizer.Keys["Index:PendingUsers"], TodoContent.PendingUsers);
                                    RenderTodoItem(timelineBuilder, 27, localizer.Keys["Index:PendingUsersOrganizations"], TodoContent.PendingUsersOrganizations);
                                    RenderTodoItem(timelineBuilder, 28, localizer.Keys["Index:RequestDeleteOrganizations"], TodoContent.RequestDeleteOrganizations);
                                    RenderTodoItem(timelineBuilder, 29, localizer.Keys["Index:RequestDeleteUsers"], TodoContent.RequestDeleteUsers);
                                    RenderTodoItem(timelineBuilder, 30, localizer.Keys["Index:RequestDeleteUsersOrganizations"], TodoContent.RequestDeleteUsersOrganizations);
                                }));
                                stackBuilder.CloseComponent();
                            }
                        }));
                        contentBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one MudTimelineItem with the label above the count, which is shown as secondary
        /// text. count is typed object so any CountDto property type can be passed, and AddContent
        /// writes its string form, so a null count renders no text. The method is called six times
        /// from one fragment. The region opened with the caller's sequence gives the inner sequence
        /// numbers 0 to 13 their own scope, so the second call's 0 is not matched against the first
        /// call's 0 when Blazor compares render trees.
        /// </summary>
        private static void RenderTodoItem(RenderTreeBuilder builder, int sequence, string label, object count)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTimelineItem>(0);
            builder.AddComponentParameter(1, "Elevation", 0);
            builder.AddComponentParameter(2, "Size", Size.Small);
            builder.AddComponentParameter(3, "Color", Color.Primary);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudText>(5);
                itemBuilder.AddComponentParameter(6, "Typo", Typo.body2);
                itemBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(8, label)));
                itemBuilder.CloseComponent();

                itemBuilder.OpenComponent<MudText>(9);
                itemBuilder.AddComponentParameter(10, "Typo", Typo.body2);
                itemBuilder.AddComponentParameter(11, "Class", "mud-text-secondary");
                itemBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(13, count)));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            // Closing the region returns to the caller's numbering, so the next call starts again
            // at 0 inside a region of its own.
            builder.CloseRegion();
        }
    }
}
