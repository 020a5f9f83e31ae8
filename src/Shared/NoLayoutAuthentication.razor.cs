/*
 * Minimal layout for authentication pages: it renders MudBlazor's theme, popover, dialog and
 * snackbar providers and places Body in an extra-large MudContainer inside a MudLayout. It has no
 * state, injected services, view-model colors or language selector, so it renders complete on the
 * first pass.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Shared;

public class NoLayoutAuthentication : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudThemeProvider>(0);
        builder.CloseComponent();
        // Sequence numbers only need to be unique per source position, so 16 need not follow
        // numeric order.
        builder.OpenComponent<MudPopoverProvider>(16);
        builder.CloseComponent();
        builder.AddMarkupContent(1, "\r\n");
        builder.OpenComponent<MudDialogProvider>(2);
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n");
        builder.OpenComponent<MudSnackbarProvider>(4);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\r\n\r\n");
        builder.OpenComponent<MudLayout>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(layoutContent =>
        {
            layoutContent.OpenComponent<MudMainContent>(8);
            layoutContent.AddComponentParameter(9, "Style", "height:inherit; padding-top:0px");
            layoutContent.AddAttribute(10, "ChildContent", (RenderFragment)(mainContent =>
            {
                mainContent.OpenComponent<MudContainer>(11);
                mainContent.AddComponentParameter(12, "MaxWidth", MaxWidth.ExtraLarge);
                mainContent.AddComponentParameter(13, "Style", "height:inherit;");
                mainContent.AddAttribute(14, "ChildContent", (RenderFragment)(containerContent =>
                {
                    // Body is the routed page; unlike NoLayout, no cascading values wrap it.
                    containerContent.AddContent(15, Body);
                }));
                mainContent.CloseComponent();
            }));
            layoutContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
