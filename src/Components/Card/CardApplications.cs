/*
 * Renders a MudBlazor card with a styled header that holds HeaderText and a body listing services.
 * Each ServiceViewModel becomes a centred stack with its image above its bold description. Each
 * image is embedded as a JPEG data URL built from the item's Image value, so the browser makes no
 * separate request for it. BuildRenderTree builds the whole tree from nested RenderFragment
 * lambdas and caches nothing between renders, so setting a new ServiceListContent and re-rendering
 * rebuilds the list.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.ServiceViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.Card
{
    public class CardApplications:ComponentBase
    {
        [Parameter]
        public string HeaderText { get; set; } = string.Empty;


        /// <summary>
        /// Starts as an empty list, so nothing is listed by default; a parent can still pass null,
        /// which the render code checks for.
        /// </summary>
        [Parameter]
        public List<ServiceViewModel> ServiceListContent { get; set; } = new List<ServiceViewModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Class", "cardCss");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudCardHeader>(3);
                cardBuilder.AddComponentParameter(4, "Class", "cardHeaderBackgroundColor");
                // CardHeaderContent is MudCardHeader's slot for the header body, separate from
                // ChildContent.
                cardBuilder.AddAttribute(5, "CardHeaderContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<MudText>(6);
                    headerBuilder.AddComponentParameter(7, "Class", "cardHeaderTextColor");
                    headerBuilder.AddComponentParameter(8, "Typo", Typo.h6);
                    headerBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(10, HeaderText);
                    }));
                    headerBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
                cardBuilder.OpenComponent<MudCardContent>(12);
                cardBuilder.AddComponentParameter(13, "Class", "cardContentCss");
                cardBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    // A null list leaves the content area empty instead of throwing.
                    if (ServiceListContent != null)
                    {
                        // Every item reuses the same sequence numbers, which is valid because they
                        // mark source positions; on re-render Blazor matches the repeated frames
                        // by their order.
                        foreach (var item in ServiceListContent)
                        {
                            // Image is treated as base64-encoded JPEG data; for example an Image
                            // of "ABC=" gives "data:image/jpeg;base64,ABC=".
                            var imageJpgDataURL = $"data:image/jpeg;base64,{item.Image}";
                            contentBuilder.OpenComponent<MudStack>(15);
                            contentBuilder.AddComponentParameter(16, "Spacing", 2);
                            contentBuilder.AddComponentParameter(17, "Justify", Justify.Center);
                            contentBuilder.AddComponentParameter(18, "AlignItems", AlignItems.Center);
                            contentBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(stackBuilder =>
                            {
                                if (!string.IsNullOrEmpty(imageJpgDataURL))
                                {
                                    stackBuilder.OpenElement(20, "img");
                                    stackBuilder.AddAttribute(21, "src", imageJpgDataURL);
                                    stackBuilder.CloseElement();
                                }
                                stackBuilder.OpenComponent<MudText>(22);
                                stackBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(textBuilder =>
                                {
                                    // The description is wrapped in a b element so it shows in
                                    // bold inside MudText.
                                    textBuilder.OpenElement(24, "b");
                                    textBuilder.AddContent(25, item.Description);
                                    textBuilder.CloseElement();
                                }));
                                stackBuilder.CloseComponent();
                            }));
                            contentBuilder.CloseComponent();
                        }
                    }
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
