/*
 * Lays out pages that have no navigation chrome: MudBlazor's theme, popover, dialog and snackbar
 * providers, a banner image with a language selector pinned at its top right, the page Body inside
 * a container, and a colored footer link. OnInitializedAsync builds a NoLayoutViewModel from the
 * injected options, attachment and customer services and awaits InitializeModel; until that
 * finishes, _loading keeps everything but the providers and the theme style out of the render
 * tree. The banner image, footer colors and theme colors come from that view model, and three of
 * its images are handed to descendants as named cascading values. BuildThemeStyle turns the view
 * model's colors into CSS custom properties on :root.
 */
using Application.Services.Common;
using Application.ViewModels.LayoutViewModel;
using AutoMapper.Configuration.Annotations;
using VeldaBex.Portal.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Options;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.User;
using System.Security.Claims;
using AKSoftware.Localization.MultiLanguages;
using SDK.Interfaces.Customer;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Interfaces.Helpers;
using Microsoft.JSInterop;
using System.Net.Http.Json;

namespace VeldaBex.Portal.Shared
{
    public class NoLayout : LayoutComponentBase
    {
        /// <summary>
        /// Assigned in OnInitializedAsync before its first await, so it is non-null by the first
        /// render; InitializeModel fills in its values afterwards.
        /// </summary>
        public NoLayoutViewModel NoLayoutViewModel { get; set; }

        [Inject] private ApiOptions _ApiOptions { get; set; }
        [Inject] private IAttachmentService AttachmentService { get; set; }

        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject] private ICustomerService CustomerService { get; set; }

        [Inject] private IMySessionStorageService SessionStorageService { get; set; }

        [Inject] private IUserService UserService { get; set; }
        
        [Inject] private IJSRuntime jsRuntime { get; set; }
        
        [Inject] private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Holds back the banner, Body and footer until the view model is initialized; the
        /// providers and the theme style render either way.
        /// </summary>
        private bool _loading = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Providers sit outside the _loading check so MudBlazor dialogs, popovers and
            // snackbars have a host even while loading.
            builder.OpenComponent<MudThemeProvider>(0);
            builder.CloseComponent();
            // Sequence numbers only need to be unique and fixed per source position for diffing,
            // so 81 here does not have to follow numeric order.
            builder.OpenComponent<MudPopoverProvider>(81);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n");
            builder.OpenComponent<MudDialogProvider>(2);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n");
            builder.OpenComponent<MudSnackbarProvider>(4);
            builder.CloseComponent();

            if (!_loading)
            {
                builder.OpenComponent<MudLayout>(5);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(layoutContent =>
                {
                    layoutContent.OpenComponent<MudMainContent>(7);
                    layoutContent.AddComponentParameter(8, "Style", "height:inherit;  padding-top:0px; ");
                    layoutContent.AddAttribute(9, "ChildContent", (RenderFragment)(mainContent =>
                    {
                        mainContent.OpenComponent<MudImage>(10);
                        mainContent.AddComponentParameter(11, "Fluid", true);
                        mainContent.AddComponentParameter(12, "Style", "width:100%; max-height:300px; min-height:180px");
                        mainContent.AddComponentParameter(13, "ObjectPosition", ObjectPosition.Center);
                        mainContent.AddComponentParameter(14, "ObjectFit", ObjectFit.Cover);
                        // Banner source comes from the view model; Cover fit and the size limits
                        // crop it to the full width at between 180 and 300 pixels high.
                        mainContent.AddComponentParameter(15, "Src", NoLayoutViewModel.ImageSrc);
                        mainContent.AddComponentParameter(16, "Elevation", 0);
                        mainContent.CloseComponent();
                        mainContent.AddMarkupContent(17, "\r\n\r\n            ");
                        mainContent.OpenElement(18, "div");
                        mainContent.AddAttribute(19, "class", "d-flex flex-row justify-content-end pt-2");
                        // Absolute positioning places the language selector over the top of the
                        // banner, 210px in from the right edge.
                        mainContent.AddAttribute(20, "style", "margin-inline:auto; position: absolute;top: 0;left: calc(100% - 210px);");
                        mainContent.OpenElement(21, "div");
                        mainContent.AddAttribute(22, "style", "width:fit-content;");
                        // Rendered without IsMainLayout and without OnChange, so the selector uses
                        // its wider variant with localized names and no parent callback.
                        mainContent.OpenComponent<LanguageSelector>(23);
                        mainContent.CloseComponent();
                        mainContent.CloseElement();
                        mainContent.CloseElement();
                        mainContent.AddMarkupContent(24, "\r\n            ");
                        // Three nested named cascading values expose TimeLineIcon, LogoImageIcon
                        // and SpinnerImageIcon to components under Body; since all three are
                        // strings, descendants must use a CascadingParameter with the matching
                        // Name to tell them apart.
                        mainContent.OpenComponent<CascadingValue<string>>(25);
                        mainContent.AddComponentParameter(26, "Value", NoLayoutViewModel.TimeLineIcon);
                        mainContent.AddComponentParameter(27, "Name", "TimeLineIcon");
                        mainContent.AddComponentParameter(28, "ChildContent", (RenderFragment)(timeLineContent =>
                        {
                            timeLineContent.OpenComponent<CascadingValue<string>>(29);
                            timeLineContent.AddComponentParameter(30, "Value", NoLayoutViewModel.LogoImage);
                            timeLineContent.AddComponentParameter(31, "Name", "LogoImageIcon");
                            timeLineContent.AddComponentParameter(32, "ChildContent", (RenderFragment)(logoContent =>
                            {
                                logoContent.OpenComponent<CascadingValue<string>>(33);
                                logoContent.AddComponentParameter(34, "Value", NoLayoutViewModel.SpinnerImage);
                                logoContent.AddComponentParameter(35, "Name", "SpinnerImageIcon");
                                logoContent.AddComponentParameter(36, "ChildContent", (RenderFragment)(spinnerContent =>
                                {
                                    spinnerContent.OpenComponent<MudContainer>(37);
                                    spinnerContent.AddComponentParameter(38, "MaxWidth", MaxWidth.ExtraLarge);
                                    spinnerContent.AddComponentParameter(39, "Style", "height:inherit; padding-top:0px !important;");
                                    spinnerContent.AddAttribute(40, "ChildContent", (RenderFragment)(containerContent =>
                                    {
                                        // Body, the routed page, is innermost so it sees all three
                                        // cascading values.
                                        containerContent.AddContent(41, Body);
                                    }));
                                    spinnerContent.CloseComponent();
                                }));
                                logoContent.CloseComponent();
                            }));
                            timeLineContent.CloseComponent();
                        }));
                        mainContent.CloseComponent();
                    }));
                    layoutContent.CloseComponent();
                    layoutContent.AddMarkupContent(42, "\r\n        ");
                    layoutContent.OpenElement(43, "a");
                    layoutContent.AddAttribute(44, "href", "https://www.vendor.example/");
                    layoutContent.OpenElement(45, "div");
                    layoutContent.AddAttribute(46, "class", "Newfooter");
                    // Footer background and text colors are concatenated straight from the view
                    // model into the inline style.
                    layoutContent.AddAttribute(47, "style", "background-color:" + NoLayoutViewModel.BackgroundFooter + "; color:" + NoLayoutViewModel.TextcolorFooter + "; z-index: -1");
                    layoutContent.AddMarkupContent(48, "<div style=\"padding-top: 10px; padding-right: 20px; z-index: -1\">© 2023 powered by veldaBex</div>");
                    layoutContent.CloseElement();
                    layoutContent.CloseElement();
                }));
                builder.CloseComponent();
            }

            // Emitted after the layout and regardless of _loading, so the palette variables exist
            // from the first render, holding whatever colors the view model has at that moment.
            BuildThemeStyle(builder, NoLayoutViewModel);
        }

        /// <summary>Also used by MainLayout, whose view model extends NoLayoutViewModel.</summary>
        internal static void BuildThemeStyle(RenderTreeBuilder builder, NoLayoutViewModel NoLayoutViewModel)
        {
            // Writes a style element whose :root block sets MudBlazor palette variables and custom
            // button and back-button variables; each AddContent value lands between the fixed
            // markup on either side, e.g. Backgroundcolor "#FAFAFA" yields
            // --mud-palette-background: #FAFAFA;.
            builder.OpenElement(49, "style");
            builder.AddMarkupContent(50, "\r\n    :root \r\n    {\r\n        --mud-palette-background: ");
            builder.AddContent(51, NoLayoutViewModel.Backgroundcolor);
            builder.AddMarkupContent(52, ";\r\n        --mud-palette-primary: ");
            builder.AddContent(53, NoLayoutViewModel.BackgroundcolorAppBarFirst);
            // App bar background, primary darken and white are fixed values rather than view-model
            // colors.
            builder.AddMarkupContent(54, ";\r\n        --mud-palette-appbar-background: #F1F5F9;\r\n        --mud-palette-primary-darken: #0C79FE;\r\n        --mud-palette-white: #FFFFFF;\r\n        --mud-palette-surface: ");
            builder.AddContent(55, NoLayoutViewModel.BackgroundcolorSurfaceAndMenu);
            builder.AddMarkupContent(56, ";\r\n        --mud-palette-appbar-text: ");
            builder.AddContent(57, NoLayoutViewModel.BackgroundcolorAppBarFirsttextColor);
            builder.AddMarkupContent(58, ";\r\n        --mud-palette-text-primary: ");
            builder.AddContent(59, NoLayoutViewModel.BackgroundcolorMenuText);
            builder.AddMarkupContent(60, ";\r\n        --mud-palette-menutext-hover: ");
            builder.AddContent(61, NoLayoutViewModel.BackgroundcolorMenuTextHover);
            builder.AddMarkupContent(62, ";\r\n        --mud-palette-action-default-hover: ");
            builder.AddContent(63, NoLayoutViewModel.BackgroundcolorMenuBackgroundHover);
            builder.AddMarkupContent(64, ";\r\n        --palette-primary-backgroundColor-button: ");
            builder.AddContent(65, NoLayoutViewModel.PrimaryButtonBackgroundColor);
            builder.AddMarkupContent(66, ";\r\n        --palette-primary-TextColor-button: ");
            builder.AddContent(67, NoLayoutViewModel.PrimaryButtonTextColor);
            // Hover background variables for both button kinds take the same view-model color as
            // their non-hover background.
            builder.AddMarkupContent(68, ";\r\n        --palette-primary-backgroundColor-hover-button: ");
            builder.AddContent(69, NoLayoutViewModel.PrimaryButtonBackgroundColor);
            builder.AddMarkupContent(70, ";\r\n        --palette-secondary-backgroundColor-button: ");
            builder.AddContent(71, NoLayoutViewModel.SecondaryButtonBackgroundColor);
            builder.AddMarkupContent(72, ";\r\n        --palette-secondary-TextColor-button: ");
            builder.AddContent(73, NoLayoutViewModel.SecondaryButtonTextColor);
            builder.AddMarkupContent(74, ";\r\n        --palette-secondary-backgroundColor-hover-button: ");
            builder.AddContent(75, NoLayoutViewModel.SecondaryButtonBackgroundColor);
            builder.AddMarkupContent(76, ";\r\n        --backButtonColor: ");
            builder.AddContent(77, NoLayoutViewModel.BackButtonColor);
            builder.AddMarkupContent(78, ";\r\n        --backButtonColorHover: ");
            builder.AddContent(79, NoLayoutViewModel.BackButtonColorHover);
            builder.AddMarkupContent(80, ";\r\n    }\r\n");
            builder.CloseElement();
        }

        protected async override Task OnInitializedAsync()
        {
            // The view model exists before InitializeModel is awaited so BuildThemeStyle, which
            // can run during that await, has an object to read.
            NoLayoutViewModel = new NoLayoutViewModel(_ApiOptions, AttachmentService , CustomerService);
            localizer.InitLocalizedComponent(this);
            await NoLayoutViewModel.InitializeModel();
            
            // Clearing the flag after the await lets the next render include the banner, Body and
            // footer.
            _loading=false;
            this.StateHasChanged();
        }
    }
}
