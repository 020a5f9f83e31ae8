/*
 * Renders the user's applications as a scrolling row of cards, each with a logo, a name and
 * description in the current UI language, and a button that opens the application. The button runs
 * NavigateToSelectedApplication. That method first asks for confirmation in a dialog unless the
 * cascaded User holds the consent code that turns the dialog off, then navigates to the
 * application's Url with an xtarget query parameter taken from the injected ApiOptions.
 * BuildRenderTree filters and loops over UserApplications and hands each card to
 * BuildApplicationCard, which reads the localizer's current culture on every render.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Services.Common;
using Billing.API.DTOs.Models;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Common.Utilities.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Card
{
    public class CardApplicationsNew : ComponentBase
    {
        /// <summary>
        /// May be null, in which case the row is rendered empty.
        /// </summary>
        [Parameter]
        public List<ApplicationDto> UserApplications { get; set; }

        /// <summary>
        /// Supplied by an ancestor CascadingValue named "User"; NavigateToSelectedApplication reads
        /// its Consents, so it must be set before any button is clicked.
        /// </summary>
        [CascadingParameter(Name ="User")] protected UserDto User { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private ApiOptions _ApiOptions { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }
        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);

            base.OnInitialized();
        }

        /// <summary>
        /// Runs through the EventCallback created in BuildApplicationCard, so the component
        /// re-renders after the awaited work finishes.
        /// </summary>
        private async Task NavigateToSelectedApplication(ApplicationDto selectedService)
        {
            // Consents holds codes as strings, so the enum member is compared by its name; a user
            // who has that code skips the dialog and is navigated straight away.
            if(!User.Consents.Contains(Enums.ConsentCode.ShowOpenApplictionPopup.ToString()))
            {
                // BackdropClick = false keeps a click outside from closing the dialog, so the
                // result comes only from the dialog's own actions.
                DialogOptions dialogOptions = new DialogOptions()
                { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false };

                // The application's Description becomes the dialog title.
                var dialog = DialogService.Show<PopUp.OpenApplicationComponent>($"{selectedService.Description}", dialogOptions);
                var result = await dialog.Result;
                // A cancelled dialog ends the method here and no navigation happens.
                if (result.Canceled)
                    return;
            }

            var target = _ApiOptions.xTarget;
            // Only one combination changes the target: with xTarget "veldabexpp" and the
            // application "auctionONE" the parameter becomes xtarget=ppveldabex; any other pair
            // passes xTarget through unchanged.
            if(_ApiOptions.xTarget == "veldabexpp" && selectedService.Description == "auctionONE")
            {
                target = "ppveldabex";
            }
            string openToken = "xtarget="+target;

            // With Url "U" and xTarget "abc" the destination is "U?xtarget=abc"; replace: false
            // adds a new history entry instead of overwriting the current one.
            NavigationManager.NavigateTo(selectedService.Url + "?" + openToken, forceLoad: false, replace: false);

        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 3);
            builder.AddComponentParameter(2, "Row", true);
            builder.AddComponentParameter(3, "Style", "overflow:auto");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(listBuilder =>
            {
                if (UserApplications != null)
                {
                    foreach (var item in UserApplications)
                    {
                        // These two applications are matched by exact Description text and never
                        // get a card, so any change to those descriptions makes them appear.
                        if (item.Description == "Company and User Management" || item.Description == "sourceONE: eRFx & eTenders")
                            continue;

                        listBuilder.OpenComponent<MudItem>(5);
                        listBuilder.AddComponentParameter(6, "Class", "cardCss");
                        // Each foreach iteration has its own item variable in C#, so every card's
                        // lambdas and button capture the application they were built for.
                        listBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(itemBuilder => BuildApplicationCard(itemBuilder, item)));
                        listBuilder.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }

        private void BuildApplicationCard(RenderTreeBuilder builder, ApplicationDto item)
        {
            builder.OpenComponent<MudCard>(8);
            builder.AddComponentParameter(9, "Elevation", 0);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudCardContent>(11);
                cardBuilder.AddComponentParameter(12, "Class", "cardContentApplicationCss");
                cardBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    // When item is null, the logo and texts are left out, but the button below is
                    // still rendered.
                    if (item != null)
                    {
                        var imageJpgDataURL = $"data:image/jpeg;base64,{item.Image}";
                        contentBuilder.OpenComponent<MudStack>(14);
                        contentBuilder.AddComponentParameter(15, "Spacing", 6);
                        contentBuilder.AddComponentParameter(16, "Justify", Justify.FlexStart);
                        contentBuilder.AddComponentParameter(17, "Row", true);
                        contentBuilder.AddComponentParameter(18, "Style", "height:64px;");
                        contentBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(rowBuilder =>
                        {
                            if (!string.IsNullOrEmpty(imageJpgDataURL))
                            {
                                rowBuilder.OpenElement(20, "img");
                                rowBuilder.AddAttribute(21, "width", "120");
                                rowBuilder.AddAttribute(22, "height", "60");
                                rowBuilder.AddAttribute(23, "src", imageJpgDataURL);
                                rowBuilder.CloseElement();
                            }
                            rowBuilder.OpenComponent<MudStack>(24);
                            rowBuilder.AddComponentParameter(25, "Spacing", 1);
                            rowBuilder.AddComponentParameter(26, "Justify", Justify.FlexStart);
                            rowBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(textsBuilder =>
                            {
                                // Takes the first two letters of the culture name, so "de-DE"
                                // becomes "de". That code is the key into both per-language
                                // dictionaries below.
                                string currentLang = localizer.CurrentCulture.Name.Substring(0, 2);
                                textsBuilder.OpenComponent<MudText>(28);
                                textsBuilder.AddComponentParameter(29, "Class", "cardText1");
                                textsBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(textBuilder =>
                                {
                                    // The Description is the fallback when there is no name in
                                    // currentLang, or no dictionary at all.
                                    textBuilder.AddContent(31, item.LocalizedNames?.GetValueOrDefault(currentLang) ?? item.Description);
                                }));
                                textsBuilder.CloseComponent();
                                textsBuilder.OpenComponent<MudText>(33);
                                textsBuilder.AddComponentParameter(34, "Class", "cardText2");
                                textsBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(textBuilder =>
                                {
                                    // Uses the same fallback as the name, so when neither
                                    // dictionary has currentLang both lines show the Description.
                                    textBuilder.AddContent(36, item.LocalizedDescriptions?.GetValueOrDefault(currentLang) ?? item.Description);
                                }));
                                textsBuilder.CloseComponent();
                            }));
                            rowBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                    }
                    contentBuilder.OpenComponent<MudButton>(37);
                    // Passing this as the receiver makes Blazor re-render this component once the
                    // async handler completes.
                    contentBuilder.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToSelectedApplication(item)));
                    contentBuilder.AddComponentParameter(39, "DropShadow", false);
                    contentBuilder.AddComponentParameter(40, "Class", "normalButtonSmall");
                    contentBuilder.AddComponentParameter(41, "Variant", Variant.Filled);
                    contentBuilder.AddComponentParameter(42, "Color", Color.Primary);
                    contentBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        // The label is looked up under the "Index:More" key in the current
                        // language on each render.
                        buttonBuilder.AddContent(44, localizer.Keys["Index:More"]);
                    }));
                    contentBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
