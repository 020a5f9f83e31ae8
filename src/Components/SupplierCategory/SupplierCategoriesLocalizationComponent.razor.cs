/*
 * Code-behind for a Blazor component that receives one customer-category localization as a
 * parameter and registers itself with the multi-language localizer during initialisation, so its
 * markup can use translated keys.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;

namespace VeldaBex.Portal.Components.SupplierCategory
{
    public partial class  SupplierCategoriesLocalizationComponent
    {
        [Parameter] public CustomersCategoryLocalizationDto SelectedTranslatedCategoryLocalization { get; set; } = default!;
        [Inject] private ILanguageContainerService localizer { get; set; } = default!;

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }
    }
}
