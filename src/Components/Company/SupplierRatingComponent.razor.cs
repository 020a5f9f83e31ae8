/*
 * Shows the scoring entries for the selected organization as a list of localized category
 * descriptions, each with a MudRating control, followed by a save button. OnInitializedAsync
 * builds the scoring view model from the injected services, applies the language kept in local
 * storage and loads the entries. Until that finishes, the component renders only a loading
 * spinner. Rating changes are written straight into the entry objects held in the view model's
 * list, and the save button hands control to the view model's Save.
 */
#pragma warning disable 1591

namespace VeldaBex.Portal.Components.Company
{
    using Application.ViewModels.ScoringCategoryPageViewModel;
    using VeldaBex.Portal.Components.Buttons;
    using VeldaBex.Portal.Components.LoadingSpinner;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using System.Globalization;
    using AKSoftware.Localization.MultiLanguages;
    using AKSoftware.Localization.MultiLanguages.Blazor;
    using SDK.Interfaces.Scoring;
    using MudBlazor;

    using Application.Interfaces.Helpers;
    using Azure;
    using VeldaBex.PortalService.Dtos;
    using Microsoft.Extensions.Configuration;

    /// <summary>
    /// Page component for supplier rating interaction.
    /// </summary>
    public class SupplierRatingComponent : ComponentBase
    {
        /// <summary>
        /// The tree is built by hand, so each Open or Add call carries a fixed sequence number that
        /// Blazor's diff uses to match frames between renders. Numbering restarts at 0 inside each
        /// RenderFragment lambda because every fragment is diffed as its own block.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The first render happens as soon as OnInitializedAsync reaches its first await,
            // before the entries are loaded. This early return keeps the rest of the tree from
            // reading the view model's list too soon.
            if (_loading)
            {
                builder.OpenComponent<global::VeldaBex.Portal.Components.LoadingSpinner.LoadingSpinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudPaper>(1);
            builder.AddComponentParameter(2, "Class", "mudPaperIndex");
            builder.AddComponentParameter(3, "Elevation", 0);
            builder.AddAttribute(4, "ChildContent", new RenderFragment(paper =>
            {
                paper.OpenComponent<MudItem>(0);
                paper.AddComponentParameter(1, "xs", 12);
                paper.AddComponentParameter(2, "sm", 6);
                // RenderRatings becomes a RenderFragment by method-group conversion, so the list
                // and the save button are drawn inside this grid item.
                paper.AddAttribute(3, "ChildContent", new RenderFragment(RenderRatings));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Read only once, in OnInitializedAsync, to load the entries. No OnParametersSetAsync is
        /// overridden, so a new value from the parent after initialization does not reload the
        /// ratings.
        /// </summary>
        [Parameter]
        public string SelectedOrganizationIdentifier { get; set; }


        /// <summary>
        /// Gets or sets the view model for supplier rating details.
        /// </summary>
        private ScoringCategotyEditComponentViewModel _scoringCategotyEditComponentViewModel { get; set; }


        protected override async Task OnInitializedAsync()
        {
            // Created before the first await, so the instance exists by the time any later render
            // or the save button reaches it.
            _scoringCategotyEditComponentViewModel = new ScoringCategotyEditComponentViewModel(ScoringCategoryService, Configuration);
            localizer.InitLocalizedComponent(this);

            // The preferred culture name is kept under the local storage key lang.
            var langStr = await LocalStorageService.GetItemAsync("lang");

            // With nothing stored, en-US is saved for later visits but SetLanguage is not called,
            // so this render keeps the localizer's current language. A stored value such as de-DE
            // is applied through CultureInfo.GetCultureInfo.
            if (string.IsNullOrEmpty(langStr))
                await LocalStorageService.SetItemAsync("lang", "en-US");
            else
                localizer.SetLanguage(CultureInfo.GetCultureInfo(langStr));

            // The entries must be loaded before _loading is cleared, because RenderRatings
            // enumerates ScoringEntryDtoListForSelectedOrganization.
            await _scoringCategotyEditComponentViewModel.InitializeModel(0, SelectedOrganizationIdentifier);
            _loading = false;

            // Requests a render so the spinner is replaced by the ratings list.
            StateHasChanged();
        }

        private async Task Click()
        {


            await _scoringCategotyEditComponentViewModel.Save();


            
        }

        /// <summary>
        /// Service for managing scoring categories.
        /// </summary>
        [Inject]
        private IScoringCategoryService ScoringCategoryService { get; set; }



        [Inject]
        private IConfiguration Configuration { get; set; }

        

        [Inject]
        private ILocalStorageService LocalStorageService { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }


        private string status = "Pending";

        private string _comments = string.Empty;

        private bool _loading = true;

        /// <summary>
        /// Renders the list of scoring entries followed by the save button.
        /// </summary>
        private void RenderRatings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudList<string>>(0);
            builder.AddComponentParameter(1, "Class", "mt-4");
            builder.AddComponentParameter(2, "Style", "width:100%;");
            builder.AddAttribute(3, "ChildContent", new RenderFragment(list =>
            {
                // Each entry becomes one list item. An empty list renders no rows but still shows
                // the save button below it.
                foreach (var scoringEntry in _scoringCategotyEditComponentViewModel.ScoringEntryDtoListForSelectedOrganization)
                {
                    list.OpenComponent<MudListItem<string>>(0);
                    list.AddAttribute(1, "ChildContent", new RenderFragment(item => RenderRatingRow(item, scoringEntry)));
                    // Keying by the entry object lets the diff keep each row's MudRating tied to
                    // its own entry if the list order changes.
                    list.SetKey(scoringEntry);
                    list.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(4);
            builder.AddComponentParameter(5, "Style", "padding: 24px 0px;");
            builder.AddComponentParameter(6, "Spacing", 3);
            builder.AddComponentParameter(7, "Justify", Justify.FlexEnd);
            builder.AddComponentParameter(8, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(9, "Row", true);
            builder.AddAttribute(10, "ChildContent", new RenderFragment(outerStack =>
            {
                outerStack.OpenComponent<MudStack>(0);
                outerStack.AddComponentParameter(1, "Spacing", 3);
                outerStack.AddComponentParameter(2, "Justify", Justify.FlexEnd);
                outerStack.AddComponentParameter(3, "AlignItems", AlignItems.Center);
                outerStack.AddComponentParameter(4, "Row", true);
                outerStack.AddAttribute(5, "ChildContent", new RenderFragment(RenderSaveButton));
                outerStack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the localized category description and its rating control.
        /// </summary>
        private void RenderRatingRow(RenderTreeBuilder builder, ScoringEntryDto scoringEntry)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 3);
            builder.AddComponentParameter(2, "Justify", Justify.SpaceBetween);
            builder.AddComponentParameter(3, "Row", true);
            builder.AddComponentParameter(4, "AlignItems", AlignItems.Center);
            builder.AddAttribute(5, "ChildContent", new RenderFragment(row =>
            {
                row.OpenElement(0, "div");
                // Picks the first localization whose LanguageCode equals the first two letters of
                // the current culture name; for example, en-US gives en. With no match,
                // FirstOrDefault yields null, ?. passes null on, and the div stays empty.
                row.AddContent(1, scoringEntry.ScoringCategoryLocalizations
                    .Where(c => c.LanguageCode == localizer.CurrentCulture.Name.Substring(0, 2))
                    .FirstOrDefault()?.Description);
                row.CloseElement();

                row.OpenComponent<MudRating>(2);
                row.AddComponentParameter(3, "SelectedValue", scoringEntry.Rating);
                // This is hand-written two-way binding: the new value is written into the same DTO
                // in place, and nothing is persisted here. Using this as the receiver makes the
                // component re-render after the change.
                row.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => scoringEntry.Rating = value));
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderSaveButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PrimaryButtonSave>(0);
            // The view model's Save is wrapped with this as the receiver, so the component
            // re-renders once the returned task completes.
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, _scoringCategotyEditComponentViewModel.Save));
            builder.AddComponentParameter(2, "ButtonText", localizer.Keys["Common:Save"]);
            builder.CloseComponent();
        }
    }
}
