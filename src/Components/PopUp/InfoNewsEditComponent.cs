/*
 * Renders a MudBlazor dialog for editing an info-news item. The item's subject and body are kept
 * per language, and the dialog also has an access-level select, a home-page anchor switch and a
 * rich-text editor. OnInitializedAsync copies the item's localizations into a private list, and
 * the subject field and editor show only the entry for the selected language. When the language
 * changes, TemporarySaveAnnouncement writes the editor's content back into that list before
 * InitializeTextEditorContent loads the next language. Edit saves the current language once more,
 * keeps only entries with a code and a body, and closes the dialog with a new InfoNewAdminDto;
 * Cancel closes it with none.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.RichTextEditor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using SDK.Interfaces.Language;
using SDK.Interfaces.Settings;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace VeldaBex.Portal.Components.PopUp;
/// <summary>
/// Builds its markup in code, and the sequence number at each call site is a fixed constant so
/// Blazor's diffing can match frames between renders.
/// </summary>
public class InfoNewsEditComponent : ComponentBase
{
    /// <summary>
    /// Supplied by the enclosing MudBlazor dialog; Cancel and Edit close the dialog through it.
    /// </summary>
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// The item being edited. The handlers below change its AccessLevel and AnchoredHomePage in
    /// place, while its Localizations are only read at start-up.
    /// </summary>
    [Parameter] public InfoNewAdminDto SelectedInfoNews { get; set; } = new InfoNewAdminDto();

    #region Inject

    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject]  private ILanguageService LanguageService { get; set; }
    [Inject] private ILanguageContainerService localizer { get; set; }
    [Inject] private ISettingsService SettingsService { get; set; } 
    #endregion

    private LanguageDto _selectedLanguageDto { get; set; } = new LanguageDto();

    private Func<LanguageDto, string> convertFunc = ci => ci?.Name;

    /// <summary>
    /// Replaced by the instance the reference capture in RenderBodyItem records once the editor is
    /// rendered; TemporarySaveAnnouncement reads the body from it.
    /// </summary>
    private RichTextEditor.RichTextEditor _richEditor { get; set; } = new RichTextEditor.RichTextEditor();

    /// <summary>
    /// True until OnInitializedAsync has loaded the first language. While it is true, the editor is
    /// not rendered, and TemporarySaveAnnouncement keeps the empty-paragraph placeholder instead of
    /// reading the editor.
    /// </summary>
    private bool _loading = true;
    /// <summary>
    /// A culture name such as "en-US", used as the language select's value; only the part before
    /// the first hyphen ("en") is matched against a localization's Language.Code.
    /// </summary>
    private String _selectedLanguageCulture = string.Empty;

    /// <summary>
    /// Name of an AccessLevel member, which is what the access-level select works with;
    /// SelectedInfoNews.AccessLevel holds the matching integer.
    /// </summary>
    private string _selectedAccessLevel = AccessLevel.Private.ToString();

    /// <summary>
    /// Subject and body of the language on screen; they reach the localizations list only when
    /// TemporarySaveAnnouncement runs.
    /// </summary>
    private string _tempSubject = String.Empty;
    private string _tempBody = string.Empty;

    /// <summary>
    /// Working copies of the item's localizations, looked up by language code with FirstOrDefault.
    /// Entries are updated or added here, and only Edit puts them into a result.
    /// </summary>
    private List<InfoNewAdminLocalizationDto> localizations = new List<InfoNewAdminLocalizationDto>();

    /// <summary>
    /// True while OnLanguageChange is saving the old language and loading the new one.
    /// </summary>
    private bool _languageChanging = false;

    /// <summary>
    /// Places a divider before the dialog and gives the dialog two fragments: the form content and
    /// the Cancel/Update buttons.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDivider>(0);
        builder.CloseComponent();
        builder.AddMarkupContent(1, "\r\n");
        builder.OpenComponent<MudDialog>(2);
        builder.AddComponentParameter(3, "Style", "width:80%; border-radius: 8px;");
        builder.AddAttribute(4, "DialogContent", (RenderFragment)RenderDialogContent);
        builder.AddAttribute(98, "DialogActions", (RenderFragment)RenderDialogActions);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out a scrolling container with a grid. From small screens up, access level, anchor and
    /// language each take 4 of 12 columns and share one row; on extra-small screens they stack.
    /// Subject and body follow as full-width rows.
    /// </summary>
    private void RenderDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "style");
        builder.OpenComponent<MudContainer>(7);
        builder.AddComponentParameter(8, "Style", "padding-top:30px; overflow-y:auto; height: 500px;");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<MudGrid>(10);
            container.AddComponentParameter(11, "Spacing", 3);
            container.AddComponentParameter(12, "Style", "width:100%");
            container.AddAttribute(13, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(14);
                grid.AddComponentParameter(15, "xs", 12);
                grid.AddComponentParameter(16, "sm", 4);
                grid.AddAttribute(17, "ChildContent", (RenderFragment)RenderAccessLevelItem);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(33);
                grid.AddComponentParameter(34, "xs", 12);
                grid.AddComponentParameter(35, "sm", 4);
                grid.AddAttribute(36, "ChildContent", (RenderFragment)RenderAnchorItem);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(49);
                grid.AddComponentParameter(50, "xs", 12);
                grid.AddComponentParameter(51, "sm", 4);
                grid.AddAttribute(52, "ChildContent", (RenderFragment)RenderLanguageItem);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(75);
                grid.AddComponentParameter(76, "xs", 12);
                grid.AddAttribute(77, "ChildContent", (RenderFragment)RenderSubjectItem);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(87);
                grid.AddComponentParameter(88, "xs", 12);
                grid.AddComponentParameter(89, "Style", "height:300px;");
                grid.AddAttribute(90, "ChildContent", (RenderFragment)RenderBodyItem);
                grid.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Offers every AccessLevel member, using its name as the value and as the suffix of the
    /// "AccessLevel:" localization key. The select is read-only while the item is anchored to the
    /// home page.
    /// </summary>
    private void RenderAccessLevelItem(RenderTreeBuilder builder)
    {
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "allLabels employeeSettingsTitleCss");
        builder.AddContent(20, localizer.Keys["Common:AccessLevel"]);
        builder.CloseElement();
        builder.OpenComponent<MudSelect<string>>(22);
        builder.AddComponentParameter(23, "Value", _selectedAccessLevel);
        builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, OnAccessLevelChanged));
        builder.AddComponentParameter(25, "Style", "width:190px; height:fit-content;");
        builder.AddComponentParameter(26, "ReadOnly", SelectedInfoNews.AnchoredHomePage);
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(select =>
        {
            foreach (var al in Enum.GetValues(typeof(AccessLevel)))
            {
                select.OpenComponent<MudSelectItem<string>>(28);
                select.AddComponentParameter(29, "Value", al.ToString());
                select.AddAttribute(30, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddContent(31, localizer[$"AccessLevel:{al}"]);
                }));
                select.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    private void RenderAnchorItem(RenderTreeBuilder builder)
    {
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "style", "width:fit-content ");
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "allLabels employeeSettingsTitleCss");
        builder.AddContent(41, localizer.Keys["InfoNews:AncorToHomePage"]);
        builder.CloseElement();
        // Toggling calls OnChangeAncorCheck, which can also rewrite the access level.
        builder.OpenComponent<MudSwitch<bool>>(43);
        builder.AddComponentParameter(44, "Class", "mt-3");
        builder.AddComponentParameter(45, "Value", SelectedInfoNews.AnchoredHomePage);
        builder.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnChangeAncorCheck));
        builder.AddComponentParameter(47, "Color", Color.Primary);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Uses each customer language's culture as the option value, so choosing one passes a name
    /// such as "de-DE" to OnLanguageChange; the flag image path is built from the language code.
    /// </summary>
    private void RenderLanguageItem(RenderTreeBuilder builder)
    {
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "style", "width:fit-content");
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "allLabels employeeSettingsTitleCss");
        builder.AddContent(57, localizer.Keys["Common:Language"]);
        builder.CloseElement();
        builder.OpenComponent<MudSelect<string>>(59);
        builder.AddComponentParameter(60, "Value", _selectedLanguageCulture);
        builder.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<string>(this, OnLanguageChange));
        builder.AddComponentParameter(62, "Style", "width:190px; height:fit-content;");
        builder.AddAttribute(63, "ChildContent", (RenderFragment)(select =>
        {
            foreach (var l in LanguageService.CustomerLanguages)
            {
                select.OpenComponent<MudSelectItem<string>>(64);
                select.AddComponentParameter(65, "Value", l.Culture);
                select.AddAttribute(66, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(67, "img");
                    item.AddAttribute(68, "src", "/Images/" + l.Code + ".svg");
                    item.AddAttribute(69, "width", "20");
                    item.AddAttribute(70, "height", "20");
                    item.AddAttribute(71, "style", "margin-right:10px;border-radius:50%;");
                    item.CloseElement();
                    item.AddContent(72, " ");
                    item.AddContent(73, localizer.Keys["Languages:" + l.Name]);
                }));
                select.CloseComponent();
            }
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderSubjectItem(RenderTreeBuilder builder)
    {
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "allLabels employeeSettingsTitleCss");
        builder.AddContent(80, localizer.Keys["Common:Subject"]);
        builder.CloseElement();
        builder.OpenComponent<MudTextField<string>>(82);
        // Immediate pushes each keystroke into _tempSubject, so a save started right after typing
        // sees the latest text.
        builder.AddComponentParameter(83, "Immediate", true);
        builder.AddComponentParameter(84, "Value", _tempSubject);
        builder.AddComponentParameter(85, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _tempSubject = value));
        builder.CloseComponent();
    }

    private void RenderBodyItem(RenderTreeBuilder builder)
    {
        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "class", "allLabels employeeSettingsTitleCss");
        builder.AddContent(93, localizer.Keys["InfoNews:AnnouncementBody"]);
        builder.CloseElement();
        // The editor is created only after the first language's body is loaded, so it starts with
        // that content.
        if (!_loading)
        {
            builder.OpenComponent<RichTextEditor.RichTextEditor>(94);
            builder.AddComponentParameter(95, "PlaceHolderText", localizer.Keys["RichTextEditor:WriteYourAnnoucement"]);
            builder.AddComponentParameter(96, "BodyContent", _tempBody);
            // With the language, the editor loads the new language's body even when it equals the last.
            builder.AddComponentParameter(97, "selectedLanguage", _selectedLanguageCulture);
            builder.AddComponentReferenceCapture(98, reference => _richEditor = (RichTextEditor.RichTextEditor)reference);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Cancel closes the dialog without a result; Update runs Edit.
    /// </summary>
    private void RenderDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(99);
        builder.AddComponentParameter(100, "Spacing", 0);
        builder.AddComponentParameter(101, "Class", "w-100");
        builder.AddAttribute(102, "ChildContent", (RenderFragment)(outer =>
        {
            outer.OpenComponent<MudDivider>(103);
            outer.CloseComponent();
            outer.OpenComponent<MudStack>(105);
            outer.AddComponentParameter(106, "Style", "padding: 24px 32px;");
            outer.AddComponentParameter(107, "Spacing", 3);
            outer.AddComponentParameter(108, "Justify", Justify.SpaceBetween);
            outer.AddComponentParameter(109, "AlignItems", AlignItems.Center);
            outer.AddComponentParameter(110, "Row", true);
            outer.AddAttribute(111, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<NewBackAndCancelButton>(112);
                buttons.AddComponentParameter(113, "OnClick", EventCallback.Factory.Create(this, Cancel));
                buttons.AddComponentParameter(114, "ButtonText", localizer.Keys["Common:Cancel"]);
                buttons.CloseComponent();
                buttons.OpenComponent<PrimaryButtonSave>(116);
                buttons.AddComponentParameter(117, "ButtonText", localizer.Keys["Common:Update"]);
                buttons.AddComponentParameter(118, "OnClick", EventCallback.Factory.Create(this, Edit));
                buttons.CloseComponent();
            }));
            outer.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses the current UI culture as the first language and maps the stored access-level number to
    /// its member name. It then copies the localizations and loads the matching subject and body
    /// before the editor may render.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        localizer.InitLocalizedComponent(this);
        _selectedLanguageCulture = localizer.CurrentCulture.Name;
        
        if (Enum.ToObject(typeof(AccessLevel),SelectedInfoNews.AccessLevel) is AccessLevel accessLevel)
        {
            _selectedAccessLevel = accessLevel.ToString();
        }

        // The null list is replaced on the passed-in item itself, so the loop below sees an empty
        // list.
        if (SelectedInfoNews.Localizations == null)
        {
            SelectedInfoNews.Localizations = new List<InfoNewAdminLocalizationDto>();
        }

        // Each entry is copied with a new LanguageDto holding the same Id, Name and Code, so edits
        // in the dialog change only these copies, which Edit returns.
        foreach (var l in SelectedInfoNews.Localizations)
        {
            localizations.Add(new InfoNewAdminLocalizationDto()
            {
                Subject = l.Subject,
                Body = l.Body,
                CreatedAt = l.CreatedAt,
                UpdatedAt = l.UpdatedAt,
                Language = new LanguageDto()
                {
                    Id = l.Language.Id,
                    Name = l.Language.Name,
                    Code =  l.Language.Code
                },
            });
        }

        // Runs while _loading is still true; clearing it afterwards and re-rendering adds the
        // editor with the loaded body.
        await InitializeTextEditorContent();
        
        _loading = false;
        StateHasChanged();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The current text is saved while _selectedLanguageCulture still names the old language,
    /// because TemporarySaveAnnouncement picks its entry from that field. For example, switching
    /// from "en-US" to "de-DE" stores the text under "en", then shows the "de" entry, or an empty
    /// subject and placeholder body if there is none.
    /// </summary>
    private async Task OnLanguageChange(string selectedLanguage)
    {
        _languageChanging = true;
        StateHasChanged();

        if (!_loading)
        {
            await TemporarySaveAnnouncement();
        }

        _selectedLanguageCulture = selectedLanguage;

        await InitializeTextEditorContent();
        _languageChanging = false;
        StateHasChanged();
    }


    /// <summary>
    /// Closes the dialog as cancelled; the edited localizations were copies and are simply dropped.
    /// </summary>
    public void Cancel() => MudDialog.Cancel();

    /// <summary>
    /// Saves the language on screen first, since its text may exist only in the editor. Entries
    /// with a blank code or body are left out, so a language whose body was cleared is dropped even
    /// if it has a subject.
    /// </summary>
    public async Task Edit()
    {
        await TemporarySaveAnnouncement();
        
        var announcements = localizations.Where(l => !string.IsNullOrWhiteSpace(l.Language.Code) && !string.IsNullOrWhiteSpace(l.Body)).ToList();

        // Builds a new DTO instead of returning SelectedInfoNews, and always sets the category to
        // Service.
        var infoToEdit = new InfoNewAdminDto
        {
            Id =  SelectedInfoNews.Id,
            IsPublic = SelectedInfoNews.IsPublic,
            IsPrivate = SelectedInfoNews.IsPrivate,
            Localizations = new List<InfoNewAdminLocalizationDto>(announcements),
            AccessLevel = SelectedInfoNews.AccessLevel,
            AnchoredHomePage = SelectedInfoNews.AnchoredHomePage,
            IsActive = SelectedInfoNews.IsActive,
            Category = InfoNewsCategories.Service.ToString()
        };

        // The caller receives this DTO as the dialog's result data.
        MudDialog.Close(infoToEdit);
    }

    /// <summary>
    /// Loads the entry whose code equals the culture prefix, for example "fr" for "fr-FR". With no
    /// entry, the subject is empty and the body is the empty paragraph
    /// "&lt;p&gt;&lt;br&gt;&lt;/p&gt;"; a stored null body becomes an empty string. The editor gets
    /// the new values on the next render.
    /// </summary>
    private async Task InitializeTextEditorContent()
    {
        string languageCode = _selectedLanguageCulture.Split("-")[0];

        InfoNewAdminLocalizationDto localizedAnnouncement = localizations.Where(l => l.Language.Code == languageCode).FirstOrDefault();

        _tempSubject = string.Empty;
        _tempBody = "<p><br></p>";
        if (localizedAnnouncement != null)
        {
            _tempSubject = localizedAnnouncement.Subject;
            _tempBody = localizedAnnouncement.Body ?? "";
        }

        StateHasChanged();
    }

    /// <summary>
    /// Reads the editor's HTML unless still loading, and turns the empty paragraph into an empty
    /// string, so an untouched language gets no body and Edit filters it out. It then updates the
    /// current language's entry, or adds one carrying only the code. Finally it reloads subject and
    /// body from the list.
    /// </summary>
    public async Task TemporarySaveAnnouncement()
    {
        string body = "<p><br></p>";
        if (!_loading)
        {
            body = await _richEditor.GetBodyContent();
            if (body == "<p><br></p>")
            {
                body = string.Empty;
            }
        }

        string languageCode = _selectedLanguageCulture.Split("-")[0]; 

        InfoNewAdminLocalizationDto localizedAnnouncement = localizations.Where(l => l.Language.Code == languageCode).FirstOrDefault();

        if (localizedAnnouncement != null)
        {
            localizedAnnouncement.Body = body;
            localizedAnnouncement.Subject = _tempSubject;
        }
        else
        {
            localizations.Add(new InfoNewAdminLocalizationDto
            {
                Body = body,
                Subject = _tempSubject,
                Language = new LanguageDto
                {
                    Code = languageCode
                }
            });
        }

        await InitializeTextEditorContent();
    }

    /// <summary>
    /// A name that parses stores its integer on the item and keeps the select in step. A value that
    /// does not parse sets AccessLevel to -1 and leaves the select's value unchanged.
    /// </summary>
    private void OnAccessLevelChanged(string accessLevel)
    {
        int accessLevelCode = -1;
        if (Enum.TryParse(accessLevel, out AccessLevel parsedAccessLevel))
        {
            accessLevelCode = (int)parsedAccessLevel;
            _selectedAccessLevel = parsedAccessLevel.ToString();
        }
        SelectedInfoNews.AccessLevel = accessLevelCode;
    }
    
    /// <summary>
    /// Switching the anchor on forces the access level to Private, updates the select and shows an
    /// info message; switching it off leaves the level as it is. Because the select's ReadOnly
    /// follows AnchoredHomePage, the select locks while anchored.
    /// </summary>
    private void OnChangeAncorCheck(bool value)
    {
        if (value)
        {
            SelectedInfoNews.AccessLevel = (int)AccessLevel.Private;  
            Snackbar.Add(localizer.Keys["InfoNews:SetAncoredHomepageInfoMessage"], Severity.Info);

            _selectedAccessLevel = AccessLevel.Private.ToString();
        }

        SelectedInfoNews.AnchoredHomePage = value;
        StateHasChanged();
    }
}
