/*
 * Displays one attachment category as a card and forwards edit, upload and delete clicks to the
 * parent through callbacks that carry the same category object. On initialization it picks the
 * category's localization whose language code matches the first two letters of the current UI
 * culture. When there is no category or no match, it keeps an empty localization object.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VeldaBex.Portal.Components.Attachments;

public partial class AttachmentCard
{
    /// <summary>
    /// The category being shown; when it is null, initialization skips the lookup and keeps the
    /// empty default localization.
    /// </summary>
    [Parameter]
    public AttachmentCategoryDTO CustomerCategoryViewModel { get; set; }

    [Parameter]
    public EventCallback<AttachmentCategoryDTO> OnEdit { get; set; }

    [Parameter]
    public EventCallback<AttachmentCategoryDTO> OnUpload { get; set; }

    [Parameter]
    public EventCallback<AttachmentCategoryDTO> OnDelete { get; set; }

    [Parameter] public bool IsSupplier { get; set; } = false;
    [Parameter] public bool IsFromCompanySupplierTab { get; set; }
    [Parameter]
    public int BadgeCount { get; set; }

    [Inject] private ILanguageContainerService localizer { get; set; }

    /// <summary>
    /// Starts as an empty DTO so the markup always has an object to bind, even when no localization
    /// matches.
    /// </summary>
    private AttachmentCategoryLocalizationDto _currentCustomerCategoriesLocalizationViewModel =
        new AttachmentCategoryLocalizationDto();

    string _folderOpen =
        "" +
        "<path d=\"M10 30 L40 30 L50 20 L90 20 L90 80 L10 80 Z\" fill=\"#FFD700\" stroke=\"#E0C000\" stroke-width=\"2\"/>";

    protected override async Task OnInitializedAsync()
    {
        this.InitLocalizedComponent(localizer);
        if (CustomerCategoryViewModel != null)
        {
            var langCode = string.Empty;
            // Only the two-letter language part of the culture name is compared, e.g. "el-GR"
            // becomes "el".
            string langsm = localizer.CurrentCulture.Name.ToString().Substring(0, 2);
            // The first lookup only checks that a matching localization exists and copies its
            // code; an empty langCode afterwards means no match, so the default is kept.
            if (CustomerCategoryViewModel.Localizations
                    .Where(c => c.LanguageCode == langsm)
                    .FirstOrDefault() != null)
            {
                langCode = CustomerCategoryViewModel.Localizations
                    .Where(c => c.LanguageCode == langsm)
                    .FirstOrDefault().LanguageCode;
            }

            if (!string.IsNullOrEmpty(langCode))
            {
                // The second lookup trims both sides before comparing and takes the first matching
                // localization as the one to display.
                _currentCustomerCategoriesLocalizationViewModel =
                    CustomerCategoryViewModel.Localizations.Where(c => c.LanguageCode.ToString().Trim() == langCode.Trim()).FirstOrDefault();
            }
        }

        // Re-renders so the markup shows the localization chosen above.
        StateHasChanged();
    }

    private async Task Edit()
    {
        await OnEdit.InvokeAsync(CustomerCategoryViewModel);
    }

    async Task Upload()
    {
        await OnUpload.InvokeAsync(CustomerCategoryViewModel);
        // Re-renders only after the parent's upload handler has finished.
        StateHasChanged();
    }

    private async Task Delete()
    {
        await OnDelete.InvokeAsync(CustomerCategoryViewModel);
    }
}
