/*
 * Edits a terms-and-conditions entry in a rich text editor, with one body per language, and saves
 * every filled-in language through the settings service. On initialisation the entry's
 * localizations are copied into a working list, and the editor body is chosen for the current UI
 * culture. Switching language first writes the editor content back into the working list under the
 * old language code, then loads the body for the new code and refreshes the editor. Saving does
 * the same write-back, drops languages with no body, and then creates or updates the entry
 * depending on whether it already has an id.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;
using MudBlazor;
using VeldaBex.Portal.Components.RichTextEditor;
using SDK.Interfaces.Language;
using SDK.Interfaces.Settings;
using Microsoft.AspNetCore.Components;
using VeldaBex.Common.Utilities.Enums;

namespace VeldaBex.Portal.Components.TermsAndConditions
{
    public partial class TermsAndConditionsComponent
    {
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        [Inject] private ISettingsService SettingService { get; set; } = default!;

        [Inject] private ILanguageContainerService localizer { get; set; } = default!;
        [Inject] private ILanguageService LanguageService { get; set; } = default!;

        [Parameter] public InfoNewAdminDto Info { get; set; } = new InfoNewAdminDto();
        [Parameter] public string Type { get; set; } = default!;
        private RichTextEditor.RichTextEditor _textEditor { get; set; } = new RichTextEditor.RichTextEditor();
        /// <summary>
        /// Set to true while a language's content is being loaded or swapped into the editor, and
        /// cleared afterwards.
        /// </summary>
        private bool _languageChanging = default!;

        /// <summary>
        /// Holds a full culture name such as "en-US"; only the part before the hyphen is matched
        /// against language codes.
        /// </summary>
        private string _selectedLanguageCulture = string.Empty;
        private List<InfoNewAdminLocalizationDto> localizations = new List<InfoNewAdminLocalizationDto>();
        private string _tempBody = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            _languageChanging = true;
            localizer.InitLocalizedComponent(this);

            _selectedLanguageCulture = localizer.CurrentCulture.Name;

            // Replaces a null list with an empty one so the copy loop below and later saves work
            // on a new entry.
            if (Info.Localizations == null)
            {
                Info.Localizations = new List<InfoNewAdminLocalizationDto>();
            }
            // Each localization is rebuilt as a new DTO, so edits to the working list do not touch
            // Info's own objects until a successful save.
            foreach (var localization in Info.Localizations)
            {
                localizations.Add(new InfoNewAdminLocalizationDto()
                {
                    Subject = localization.Subject,
                    Body = localization.Body,
                    CreatedAt = localization.CreatedAt,
                    UpdatedAt = localization.UpdatedAt,
                    Language = new LanguageDto()
                    {
                        Id = localization.Language.Id,
                        Name = localization.Language.Name,
                        Code = localization.Language.Code
                    }
                });
            }

            await InitializeTextEditorContent();

            _languageChanging = false;
            StateHasChanged();
            base.OnInitialized();
        }

        private async Task InitializeTextEditorContent()
        {
            // For example, "en-US" gives "en", and "fr" without a region stays "fr".
            string lan = _selectedLanguageCulture.Split("-")[0];
            var localization = localizations
                .Where(l => l.Language.Code == lan)
                .FirstOrDefault();

            // Default content for the editor when no localization exists for this language; a null
            // Body becomes an empty string instead.
            _tempBody = "<p><br></p>";

            if (localization is not null)
            {
                _tempBody = localization.Body ?? "";
            }
        }

        private async void SavePolicy()
        {
            // Temporarily save the localization part
            await TemporarySaveAnnouncement();

            // Keep only the localizations that have a language code and a body
            var filteredLocalization = localizations.Where(l =>
                !string.IsNullOrWhiteSpace(l.Language.Code) &&
                !string.IsNullOrWhiteSpace(l.Body)).ToList();

            // Create a new InfoNewAdminDto object with temporarily saved localizations
            InfoNewAdminDto newInfonew = new InfoNewAdminDto()
            {
                Id = Info.Id,
                IsPublic = Info.IsPublic,
                IsPrivate = Info.IsPrivate,
                Localizations = new List<InfoNewAdminLocalizationDto>(filteredLocalization),
                AccessLevel = Type != Enums.TermType.CancellationPolicies.ToString() ? 1 : 0,
                IsActive = true,
                Category = Type
            };

            // Every kept localization takes the Type string as its subject.
            newInfonew.Localizations.Where(l => !string.IsNullOrWhiteSpace(l.Body)).ToList().ForEach(l => { l.Subject = Type; });

            var result = 0;


            // A positive id means the entry already exists. The update call returns a bool, which
            // is mapped to the id on success and to 0 on failure.
            if (newInfonew.Id > 0)
            {
                result = await SettingService.UpdateInfoNew(newInfonew) ? newInfonew.Id : 0;
            }
            else
            {
                result = await SettingService.CreateInfoNew(newInfonew);

                // Stores the new id so that the next save takes the update branch instead of
                // creating a duplicate.
                Info.Id = result;
            }


            if (result > 0)
            {
                newInfonew.UpdatedAt = DateTime.UtcNow;
                // The working list now holds only the saved, non-empty localizations.
                localizations = newInfonew.Localizations;

                Snackbar.Add(localizer.Keys["Common:SaveSuccess"], Severity.Success);
            }
            else
            {
                Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
            }

            StateHasChanged();
        }



        private async Task OnLanguageChange(string selectedLanguage)
        {
            _languageChanging = true;

            // Must run before the culture changes; otherwise the current editor text would be
            // stored under the newly selected language.
            await TemporarySaveAnnouncement(); // Save the current info/edited info before the selectedLanguageCulture is changed => Needed for it to work with the specific selected language
            StateHasChanged();

            _selectedLanguageCulture = selectedLanguage;

            await InitializeTextEditorContent(); // Setting the texteditor content corresponding to the selected language
            _textEditor.Refresh();  // Re-render the texteditor content corresponding to the selected language
            _languageChanging = false;
            StateHasChanged();
        }



        /// <summary>
        /// Writes the editor content into the working list under the current language code. If that
        /// code has no entry yet, a new one is added that carries only the code and body.
        /// </summary>
        public async Task TemporarySaveAnnouncement()
        {
            var announcement = "<p><br></p>";
            announcement = await _textEditor.GetBodyContent();

            // The editor's empty-paragraph markup counts as no text, so the filter in SavePolicy
            // drops this language.
            if (announcement == "<p><br></p>")
            {
                announcement = string.Empty;
            }

            string lan = _selectedLanguageCulture.Split("-")[0];
            Console.WriteLine("selected lan: " + lan);

            var localization = localizations.Where(l => l.Language.Code == lan).FirstOrDefault();

            if (localization != null)
            {
                localization.Body = announcement;
            }
            else
            {
                localization = new InfoNewAdminLocalizationDto()
                {
                    Body = announcement,
                    Language = new LanguageDto()
                    {
                        Code = lan
                    }
                };

                localizations.Add(localization);
            }
        }
    }
}
