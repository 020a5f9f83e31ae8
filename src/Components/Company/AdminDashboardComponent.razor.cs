/*
 * Renders the admin dashboard as a grid of three count cards, building the render tree in code
 * rather than from markup. On initialization, the component registers itself with the injected
 * localization service. It then awaits the view model's admin setup, which supplies the three
 * counts. BuildRenderTree opens a MudGrid and calls RenderCountCard once per card, passing a
 * localization key, a count from the view model and an image path. Each card is wrapped in its own
 * region, so the same fixed sequence numbers inside the helper can serve every card.
 */
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.HomePageViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.Company;

public class AdminDashboardComponent : ComponentBase
{
    /// <summary>
    /// Must be set by the parent, because OnInitializedAsync calls into it directly and a null
    /// value throws there.
    /// </summary>
    [Parameter]
    public HomePageViewModel HomepageViewModel { get; set; }

    [Inject]
    private ILanguageContainerService localizer { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Registration comes before any rendering reads localizer.Keys for the card labels.
        localizer.InitLocalizedComponent(this);

        // Blazor renders once when this await yields, so the cards can appear with their initial
        // values and render again after initialization finishes.
        await HomepageViewModel.InitializeAdminComponent();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Class", "mt-3");
        builder.AddComponentParameter(2, "Spacing", 4);
        builder.AddComponentParameter(3, "Justify", Justify.Center);
        // The three cards use grid sequences 5, 6 and 7. These are constants distinct from the
        // grid's own 0–4, which lets diffing match each card to its position between renders.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(grid =>
        {
            RenderCountCard(grid, 5, "Index:RegisteredSuppliers", HomepageViewModel.AllSupplierCount, "/Images/user-folder-Big.svg");
            RenderCountCard(grid, 6, "Index:RegisteredSuppliersThisMonth", HomepageViewModel.Last30DaysSuppliers, "/Images/folder-user-icon.svg");
            RenderCountCard(grid, 7, "Index:RegisteredUsersThisMonth", HomepageViewModel.Last30DaysUsers, "/Images/user-group.svg");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds one card as a MudItem spanning 12 columns on xs and 4 on sm, so three cards fit per
    /// row from sm up. Inside is a borderless paper holding a vertical stack: a label row on top
    /// and a row with the count and icon below.
    /// </summary>
    private void RenderCountCard(RenderTreeBuilder builder, int sequence, string labelKey, object count, string imageSource)
    {
        // The region opens a fresh sequence scope. The numbers 0–38 below therefore repeat safely
        // across all three calls without colliding.
        builder.OpenRegion(sequence);

        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "sm", 4);
        builder.AddComponentParameter(3, "Style", "min-width: 13.2rem;");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudPaper>(5);
            item.AddComponentParameter(6, "Elevation", 0);
            item.AddComponentParameter(7, "Class", "IndexBox");
            item.AddComponentParameter(8, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(9);
                paper.AddComponentParameter(10, "Style", "height:100%");
                paper.AddComponentParameter(11, "Justify", Justify.SpaceBetween);
                paper.AddComponentParameter(12, "Spacing", 0);
                paper.AddComponentParameter(13, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudStack>(14);
                    stack.AddComponentParameter(15, "Justify", Justify.FlexStart);
                    stack.AddComponentParameter(16, "Row", true);
                    stack.AddComponentParameter(17, "AlignItems", AlignItems.Center);
                    stack.AddComponentParameter(18, "ChildContent", (RenderFragment)(labelRow =>
                    {
                        labelRow.OpenComponent<MudPaper>(19);
                        labelRow.AddComponentParameter(20, "Elevation", 0);
                        labelRow.AddComponentParameter(21, "Style", "border-radius: 8px; background-color: var(--primary-color-light);");
                        labelRow.AddComponentParameter(22, "ChildContent", (RenderFragment)(label =>
                        {
                            label.OpenComponent<MudText>(23);
                            label.AddComponentParameter(24, "id", "element");
                            label.AddComponentParameter(25, "Style", "padding-top: 5px; padding-bottom: 5px;");
                            label.AddComponentParameter(26, "Class", "IndexBoxText");
                            label.AddComponentParameter(27, "ChildContent", (RenderFragment)(text =>
                            {
                                // The label is looked up by key on every render, so it follows the
                                // localizer's current language.
                                text.AddContent(28, localizer.Keys[labelKey]);
                            }));
                            label.CloseComponent();
                        }));
                        labelRow.CloseComponent();
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MudStack>(29);
                    stack.AddComponentParameter(30, "Justify", Justify.SpaceBetween);
                    stack.AddComponentParameter(31, "Row", true);
                    stack.AddComponentParameter(32, "AlignItems", AlignItems.Center);
                    stack.AddComponentParameter(33, "ChildContent", (RenderFragment)(countRow =>
                    {
                        countRow.OpenComponent<MudText>(34);
                        countRow.AddComponentParameter(35, "Class", "IndexBoxText2");
                        countRow.AddComponentParameter(36, "ChildContent", (RenderFragment)(text =>
                        {
                            // The count is passed as object, and AddContent renders its string
                            // form.
                            text.AddContent(37, count);
                        }));
                        countRow.CloseComponent();
                        // imageSource is placed into raw HTML exactly as given, so only a plain
                        // path string belongs here.
                        countRow.AddMarkupContent(38, $"<img src=\"{imageSource}\">");
                    }));
                    stack.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        // The region closes only after the MudItem opened inside it is closed, keeping opens and
        // closes paired in nesting order.
        builder.CloseRegion();
    }
}
