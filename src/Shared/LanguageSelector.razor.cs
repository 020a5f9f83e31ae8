/*
 * Renders a MudSelect of the customer's languages and keeps the chosen culture in step across the
 * process-wide CultureInfo defaults, the localizer and browser local storage under the key "lang".
 * OnInitialized seeds the selection from the localizer's current culture so the first render has a
 * value. OnInitializedAsync then loads the language list, reads the stored culture (writing
 * "en-US" when none is stored) and applies it. Picking an item runs OnLanguageChange, which
 * applies and saves the new culture and then invokes OnChange so the parent can re-render;
 * IsMainLayout chooses between a compact code-only variant and a wider one with localized names.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Interfaces.Helpers;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using MudBlazor;
using SDK.Interfaces.Language;
using SDK.Utils;
using System.Globalization;

namespace VeldaBex.Portal.Shared
{
    public class LanguageSelector : ComponentBase
    {
        [Inject] private ILanguageService LanguageService { get; set; }
        [Inject] private ILocalStorageService LocalStorageService { get; set; }

        /// <summary>
        /// Bound as the select's Value; each item's Value is a LanguageDto.Culture, so this string
        /// must equal one of those for an item to show as selected.
        /// </summary>
        string _selectedCultureName = string.Empty;

         /// <summary>
         /// True renders the 80px variant whose items show the language code; false renders the
         /// 190px variant with the localized language name.
         /// </summary>
         [Parameter] public bool IsMainLayout { get; set; }

        [Inject] private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Raised only after a new language has been applied and saved, so the parent sees the new
        /// culture when it refreshes.
        /// </summary>
        [Parameter] public EventCallback OnChange { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsMainLayout)
            {
                // Sequence numbers 0–18 belong to this branch and 19–33 to the other, so the
                // diffing treats the two variants as different content rather than patching one
                // into the other.
                builder.OpenComponent<MudSelect<string>>(0);
                builder.AddComponentParameter(1, "Value", _selectedCultureName);
                // ValueChanged is wired by hand instead of two-way binding, so every pick goes
                // through OnLanguageChange rather than just writing the field.
                builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, OnLanguageChange));
                builder.AddComponentParameter(3, "Style", "width:80px; height:35px; margin-top: 0px; flex-grow: 0 !important;");
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(selectContent =>
                {
                    // Items are rebuilt from LanguageService.CustomerLanguages on each render;
                    // OnInitializedAsync refreshes that list through GetCustomerLanguages before
                    // the render that follows initialization.
                    foreach (LanguageDto language in LanguageService.CustomerLanguages)
                    {
                        selectContent.OpenComponent<MudSelectItem<string>>(5);
                        selectContent.AddComponentParameter(6, "Value", language.Culture);
                        selectContent.AddComponentParameter(7, "Style", "text-transform: capitalize;");
                        selectContent.AddComponentParameter(8, "ChildContent", (RenderFragment)(itemContent =>
                        {
                            itemContent.OpenElement(9, "div");
                            itemContent.AddAttribute(10, "style", "text-transform:capitalize; width:fit-content");
                            itemContent.AddAttribute(11, "class", "d-flex flex-row");
                            itemContent.OpenElement(12, "img");
                            // Flag path is built from the code, e.g. Code "de" gives
                            // "/Images/de.svg".
                            itemContent.AddAttribute(13, "src", "/Images/" + language.Code + ".svg");
                            itemContent.AddAttribute(14, "width", "20");
                            itemContent.AddAttribute(15, "height", "20");
                            itemContent.AddAttribute(16, "style", "margin-right:10px;border-radius:50%;");
                            itemContent.CloseElement();
                            itemContent.AddMarkupContent(17, " \r\n                    ");
                            itemContent.AddContent(18, language.Code);
                            itemContent.CloseElement();
                        }));
                        selectContent.CloseComponent();
                    }
                }));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudSelect<string>>(19);
            builder.AddComponentParameter(20, "Value", _selectedCultureName);
            builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, OnLanguageChange));
            builder.AddComponentParameter(22, "Style", "width:190px; height:fit-content;");
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(selectContent =>
            {
                foreach (LanguageDto language in LanguageService.CustomerLanguages)
                {
                    selectContent.OpenComponent<MudSelectItem<string>>(24);
                    selectContent.AddComponentParameter(25, "Value", language.Culture);
                    selectContent.AddComponentParameter(26, "ChildContent", (RenderFragment)(itemContent =>
                    {
                        itemContent.OpenElement(27, "img");
                        itemContent.AddAttribute(28, "src", "/Images/" + language.Code + ".svg");
                        itemContent.AddAttribute(29, "width", "20");
                        itemContent.AddAttribute(30, "height", "20");
                        itemContent.AddAttribute(31, "style", "margin-right:10px;border-radius:50%;");
                        itemContent.CloseElement();
                        itemContent.AddContent(32, " ");
                        // Label comes from the localizer key "Languages:" plus the language Name,
                        // e.g. Name "German" looks up "Languages:German".
                        itemContent.AddContent(33, localizer.Keys["Languages:" + language.Name]);
                    }));
                    selectContent.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            // Synchronous seed so the select has a value on the first render, before the
            // asynchronous load below finishes.
            _selectedCultureName = localizer.CurrentCulture.Name;
            base.OnInitialized();
        }
        protected async override Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            await LanguageService.GetCustomerLanguages();

                // The stored choice replaces the seed from OnInitialized; a missing or empty value
                // falls through to "en-US", which is also saved so later loads find it.
                _selectedCultureName = await LocalStorageService.GetItemAsync("lang");

                if(String.IsNullOrEmpty(_selectedCultureName))
                {
                    await LocalStorageService.SetItemAsync("lang", "en-US");
                    _selectedCultureName = "en-US";
                }

                // GetCultureInfo throws CultureNotFoundException for a name it doesn't recognize,
                // so an unknown stored value stops initialization here.
                var cultureInfo = CultureInfo.GetCultureInfo(_selectedCultureName);
                // The defaults affect threads created afterwards while CurrentUICulture changes
                // the running one; SetLanguage then moves the localizer to the same culture.
                CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
                CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
                CultureInfo.CurrentUICulture = cultureInfo;
                localizer.SetLanguage(cultureInfo);
        }

        private async Task OnLanguageChange(string lan)
        {
            _selectedCultureName = lan;
            var cultureInfo = CultureInfo.GetCultureInfo(_selectedCultureName);

            // Same culture steps as initialization, followed by saving the choice so the next load
            // restores it.
            CultureInfo.CurrentUICulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            localizer.SetLanguage(cultureInfo);


            await LocalStorageService.SetItemAsync("lang", lan);

            // OnChange runs after the culture is saved so the parent re-renders in the new
            // language; StateHasChanged then refreshes this selector's own value.
            await OnChange.InvokeAsync();
            StateHasChanged();
        }

    }
}
