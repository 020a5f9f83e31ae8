/*
 * Builds its own copy of the passed category with new localization objects, so changes in the form
 * reach the caller only through the dialog result. The customer language list is fetched only when
 * the language service holds none yet. Every customer language that has no localization then gets
 * an empty entry, so the form has one row per language. The supplier-download flag is held in a
 * separate bool and written into the copy just before the dialog closes.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SDK.Interfaces.Language;

namespace VeldaBex.Portal.Components.PopUp
{
    /// <summary>
    /// Edits a document folder: its name and help notes in every customer language, whether it is
    /// private, whether suppliers may download from it and whether its files need an expiry date.
    /// Works on a copy; Save closes with the edited copy, Cancel leaves the folder as it was.
    /// </summary>
    public partial class CustomerCategoryEditComponent : ComponentBase
    {
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        [Parameter] public AttachmentCategoryDTO CustomerCategoryViewModel { get; set; }

        [Parameter] public bool ToCreate { get; set; }

        [Inject] private ILanguageContainerService localizer { get; set; }

        [Inject] private ILanguageService LanguageService { get; set; }

        private AttachmentCategoryDTO _category;

        /// <summary>
        /// Holds the nullable SupplierCanDownload with null read as false. Save always writes it
        /// back, so a category that had null returns with false.
        /// </summary>
        private bool _supplierCanDownload;

        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            if (!LanguageService.CustomerLanguages.Any())
                await LanguageService.GetCustomerLanguages();

            // Only these fields are copied, so any other property of the category is left at its
            // default in the returned object.
            _category = new AttachmentCategoryDTO
            {
                AttachmentCategoryCode = CustomerCategoryViewModel.AttachmentCategoryCode,
                InternalUseOnly = CustomerCategoryViewModel.InternalUseOnly,
                NeedsExpiration = CustomerCategoryViewModel.NeedsExpiration,
                OrganizationsWithAttachemntsInThisCategoryCount = CustomerCategoryViewModel.OrganizationsWithAttachemntsInThisCategoryCount,
                Localizations = CustomerCategoryViewModel.Localizations
                    .Select(l => new AttachmentCategoryLocalizationDto { LanguageCode = l.LanguageCode, Description = l.Description, HelpNotes = l.HelpNotes })
                    .ToList(),
            };
            _supplierCanDownload = CustomerCategoryViewModel.SupplierCanDownload ?? false;
            // Languages are matched by code. Existing texts stay, and localizations whose codes
            // are not customer languages remain in the copy.
            foreach (var language in LanguageService.CustomerLanguages.Where(l => _category.Localizations.All(c => c.LanguageCode != l.Code)))
                _category.Localizations.Add(new AttachmentCategoryLocalizationDto { LanguageCode = language.Code });
        }

        /// <summary>
        /// A code that is not a customer language is shown as the raw code. Otherwise the label
        /// comes from the Languages:{Name} key, so a language named German reads Languages:German.
        /// </summary>
        private string LanguageText(string languageCode)
        {
            var language = LanguageService.CustomerLanguages.FirstOrDefault(l => l.Code == languageCode);
            return language == null ? languageCode : localizer.Keys[$"Languages:{language.Name}"];
        }

        private void Cancel() => MudDialog.Cancel();

        private void Save()
        {
            _category.SupplierCanDownload = _supplierCanDownload;
            // The result carries _category itself, including every empty localization that was
            // added on init.
            MudDialog.Close(DialogResult.Ok(_category));
        }
    }
}
