/*
 * Renders a fixed-size MudBlazor card showing an icon above a line of small text, wrapped in a
 * badge that shows a count in its top-right corner. The render tree is built by hand as nested
 * RenderFragment lambdas, each opening and closing one component. The icon is looked up by name
 * through reflection over MudBlazor's filled Material icon set each time the tree is built.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Reflection;

namespace VeldaBex.Portal.Components.Card

{

    public class Card : ComponentBase
    {

        [Parameter]
        public string HeaderText { get; set; } = string.Empty;

        [Parameter]
        public string ContentText { get; set; } = string.Empty;

        [Parameter]
        public string SelectedIcon { get; set; } = string.Empty;

        [Parameter]
        public int Count { get; set; } 

        /// <summary>
        /// Finds a field on MudBlazor.Icons.Material.Filled whose name matches IconName exactly
        /// (public, case-sensitive) and returns its value as a string. If no field has that name,
        /// the null-conditional chain returns null instead of throwing; for example "Home" yields
        /// the value of Filled.Home.
        /// </summary>
        public static string? GetIconValue(string IconName)
        {
            // The instance is created only to get its Type; the field is then read with a null
            // target, which works because the icon members are static.
            var filled = new MudBlazor.Icons.Material.Filled();
            Type type = filled.GetType();
            FieldInfo? field = type.GetField(IconName);
            var iconValue = field?.GetValue(null);
            return iconValue?.ToString();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are literal constants so Blazor's diff can match each frame across
            // renders; they must stay fixed per source position rather than be computed.
            builder.OpenComponent<MudBadge>(0);
            builder.AddComponentParameter(1, "Origin", Origin.TopRight);
            builder.AddComponentParameter(2, "Content", Count);
            builder.AddComponentParameter(3, "Color", Color.Info);
            builder.AddComponentParameter(4, "Overlap", true);
            // The badge is hidden whenever Count is zero or negative, while Content still carries
            // the number.
            builder.AddComponentParameter(5, "Visible", Count > 0);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(badgeBuilder =>
            {
                badgeBuilder.OpenComponent<MudCard>(7);
                // Fixed height and width keep every card the same size regardless of its text
                // length.
                badgeBuilder.AddComponentParameter(8, "Style", "height:133px; min-width:215px; max-width: 215px;");
                badgeBuilder.AddComponentParameter(9, "Class", "cardCss");
                badgeBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<MudCardContent>(11);
                    cardBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<MudStack>(13);
                        contentBuilder.AddComponentParameter(14, "AlignItems", AlignItems.Center);
                        contentBuilder.AddComponentParameter(15, "Justify", Justify.Center);
                        contentBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(stackBuilder =>
                        {
                            stackBuilder.OpenComponent<MudIcon>(17);
                            // The icon is resolved again on every render; a name with no matching
                            // field passes a null Icon.
                            stackBuilder.AddComponentParameter(18, "Icon", GetIconValue(SelectedIcon));
                            stackBuilder.AddComponentParameter(19, "Style", "font-size: 3rem;");
                            stackBuilder.AddComponentParameter(20, "Color", Color.Primary);
                            stackBuilder.CloseComponent();
                            stackBuilder.OpenComponent<MudText>(22);
                            stackBuilder.AddComponentParameter(23, "Style", "font-size: 10px;");
                            stackBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(25, ContentText);
                            }));
                            stackBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                }));
                badgeBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
