/*
 * A Blazor page, built by hand with RenderTreeBuilder, that shows one rich-text body per language
 * together with its attachment files. OnInitializedAsync loads the first term through the view
 * model and copies its localizations into the working list `localizations`. Non-supplier users can
 * switch into edit mode, where they change language, edit text in RichTextEditor, upload or remove
 * attachments and save. Editor text moves into the working list only through
 * TemporarySaveAnnouncement, which runs before each language switch and each save. Entries are
 * keyed by the part of the culture name before the first hyphen, so "en-US" becomes "en".
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.SupplierRegistries;
using AutoMapper;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.LoadingSpinner;
using VeldaBex.Portal.Components.RichTextEditor;
using VeldaBex.Portal.Helpers;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Language;
using SDK.Interfaces.Settings;
using SDK.Interfaces.SupplierRegistries;
using System.Linq;

namespace VeldaBex.Portal.Pages
{
    [Layout(typeof(VeldaBex.Portal.Shared.MainLayout))]
    [Route("/preregistryinfos")]
    public class TestPageNewNew : MyModulesComponentBase
    {
        /// <summary>
        /// SVG path markup passed as the Icon parameter of the edit button in the header.
        /// </summary>
        private const string EditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
        /// <summary>
        /// SVG path markup used as StartIcon on every attachment button, in both view mode and edit
        /// mode.
        /// </summary>
        private const string AttachIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16.5 6v11.5c0 2.21-1.79 4-4 4s-4-1.79-4-4V5c0-1.38 1.12-2.5 2.5-2.5s2.5 1.12 2.5 2.5v10.5c0 .55-.45 1-1 1s-1-.45-1-1V6H10v9.5c0 1.38 1.12 2.5 2.5 2.5s2.5-1.12 2.5-2.5V5c0-2.21-1.79-4-4-4S7 2.79 7 5v12.5c0 3.04 2.46 5.5 5.5 5.5s5.5-2.46 5.5-5.5V6h-1.5z\"/>";
        /// <summary>
        /// SVG path markup used as StartIcon on the upload activator button.
        /// </summary>
        private const string UploadIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM14 13v4h-4v-4H7l5-5 5 5h-3z\"/>";

        /// <summary>
        /// Used only by DownloadAttachment, to call the browser function downloadFileFromStream.
        /// </summary>
        [Inject]
        private IJSRuntime JS { get; set; } = default!;
        /// <summary>
        /// Created in OnInitializedAsync and null before that. BuildContent dereferences it, which
        /// works because BuildContent renders only after _isLoading turns false.
        /// </summary>
        private Application.ViewModels.SupplierRegistries.SupplierRegistryPrePageViewModel SupplierRegistryPrePageViewModel { get; set; }

        /// <summary>
        /// BuildContent reads IsSupplier without a null check, so this cascading value must be set
        /// by the time loading ends.
        /// </summary>
        [CascadingParameter(Name = "User")]
        public UserDto LoggedUser { get; set; }

        [Inject] private ISupplierRegistriesService SupplierRegistriesService { get; set; } = default!;
        [Inject] private IConfiguration Configuration { get; set; } = default!;
        [Inject] private IAttachmentService AttachmentService { get; set; } = default!;
        [Inject] private NavigationManager NavManager { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private ISettingsService SettingService { get; set; } = default!;
        /// <summary>
        /// Supplies every visible label through Keys, and is bound to this component in
        /// OnInitializedAsync through InitLocalizedComponent.
        /// </summary>
        [Inject] private ILanguageContainerService localizer { get; set; } = default!;
        /// <summary>
        /// CustomerLanguages fills the language dropdown that appears in edit mode.
        /// </summary>
        [Inject] private SDK.Interfaces.Language.ILanguageService LanguageService { get; set; } = default!;

        /// <summary>
        /// Flipped only by Edit. When true, the page shows the editor, the upload area and the Save
        /// button. When false, it shows read-only markup, download buttons and the Back button.
        /// </summary>
        private bool _edit { get; set; }
        /// <summary>
        /// Starts true so the first renders show the spinner. OnInitializedAsync sets it to false
        /// once all data is loaded.
        /// </summary>
        private bool _isLoading { get; set; } = true;
        private bool _languageChanging = false;
        /// <summary>
        /// A placeholder instance. The reference capture in BuildContent replaces it with the
        /// rendered editor, and TemporarySaveAnnouncement and OnLanguageChange call into that
        /// editor.
        /// </summary>
        private RichTextEditor _textEditor { get; set; } = new RichTextEditor();

        /// <summary>
        /// Holds a full culture name such as "en-US". Every lookup in `localizations` uses only the
        /// part before the first hyphen.
        /// </summary>
        private string _selectedLanguageCulture = string.Empty;
        /// <summary>
        /// The working copy of per-language texts. Edits gather here, and SaveRegistryText sends a
        /// filtered copy of it.
        /// </summary>
        private List<InfoNewAdminLocalizationDto> localizations = new List<InfoNewAdminLocalizationDto>();
        /// <summary>
        /// HTML for the current language. It is passed to the editor as BodyContent and rendered
        /// directly in view mode. "&lt;p&gt;&lt;br&gt;&lt;/p&gt;" serves as the empty-editor
        /// default.
        /// </summary>
        private string _tempBody = string.Empty;

        private const string RequiredModule = "SupplierRegistriesModule";

        /// <summary>
        /// Hands the module name above to the base class.
        /// </summary>
        protected override string GetRequiredModule() => RequiredModule;

        /// <summary>
        /// Sequence numbers are written by hand. Blazor uses them to match nodes between renders,
        /// so each number must stay tied to its own code position. Numbering continues in
        /// BuildContent (10–147) and resumes here from 148, so inserted nodes need unused numbers.
        /// The Back button sits outside the loading check and appears whenever edit mode is off,
        /// even while the spinner shows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "mudPaperIndex");
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddComponentParameter(3, "Style", "padding-top:0px;");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
            {
                if (_isLoading)
                {
                    paper.OpenComponent<LoadingSpinner>(5);
                    paper.CloseComponent();
                }
                else
                {
                    paper.OpenComponent<MudItem>(6);
                    paper.AddComponentParameter(7, "Class", "pt-0");
                    paper.AddComponentParameter(8, "Style", "text-align:start");
                    paper.AddAttribute(9, "ChildContent", (RenderFragment)BuildContent);
                    paper.CloseComponent();
                }
                if (!_edit)
                {
                    paper.OpenComponent<MudStack>(148);
                    paper.AddComponentParameter(149, "Row", true);
                    paper.AddComponentParameter(150, "Justify", Justify.FlexStart);
                    paper.AddAttribute(151, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudItem>(152);
                        stack.AddComponentParameter(153, "Class", "mt-4");
                        stack.AddComponentParameter(154, "Style", "width:300px;");
                        stack.AddAttribute(155, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<PrimaryButton>(156);
                            // Back navigates away without saving anything.
                            item.AddComponentParameter(157, "OnClick", EventCallback.Factory.Create(this, Back));
                            item.AddComponentParameter(158, "ButtonText", localizer.Keys["Common:Back"]);
                            item.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }));
                    paper.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a header with the title and, for non-suppliers, an edit toggle. In edit mode it
        /// adds a last-update date and a language selector. It then renders either the editor or
        /// the read-only text, followed by either download buttons or an upload area with removable
        /// attachments. A Save button appears last, in edit mode only.
        /// </summary>
        private void BuildContent(RenderTreeBuilder content)
        {
            content.OpenComponent<MudStack>(10);
            content.AddComponentParameter(11, "Row", true);
            content.AddComponentParameter(12, "Justify", Justify.SpaceBetween);
            content.AddAttribute(13, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudItem>(14);
                header.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(16);
                    item.AddComponentParameter(17, "Class", "companySettingsTitle");
                    item.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, localizer.Keys["Registry:QualificationSystem"])));
                    item.CloseComponent();
                }));
                header.CloseComponent();
                // Only non-suppliers get the toggle, so _edit can become true only for them. The
                // later `!IsSupplier && _edit` checks repeat the same rule.
                if (!LoggedUser.IsSupplier)
                {
                    header.OpenComponent<MudIconButton>(20);
                    header.AddComponentParameter(21, "Color", Color.Primary);
                    header.AddComponentParameter(22, "Icon", EditIcon);
                    header.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Edit));
                    header.CloseComponent();
                }
            }));
            content.CloseComponent();

            if (!LoggedUser.IsSupplier && _edit)
            {
                content.OpenComponent<MudStack>(24);
                content.AddComponentParameter(25, "Row", true);
                content.AddComponentParameter(26, "AlignItems", AlignItems.Center);
                content.AddComponentParameter(27, "Justify", Justify.FlexStart);
                content.AddComponentParameter(28, "Spacing", 2);
                content.AddAttribute(29, "ChildContent", (RenderFragment)(stack =>
                {
                    // Uses UpdatedAt when it has a value and CreatedAt otherwise. SaveRegistryText
                    // sets UpdatedAt locally after a successful save, so the new date appears
                    // without a reload.
                    DateTime changedAt = SupplierRegistryPrePageViewModel.Info.UpdatedAt ?? SupplierRegistryPrePageViewModel.Info.CreatedAt;
                    // A DateTime.MinValue date, as on an unfilled record, displays as blank, so
                    // the label reads "…: " with nothing after it. Other dates are formatted with
                    // the current culture's short date pattern.
                    string dateText = changedAt == DateTime.MinValue ? string.Empty : changedAt.ToShortDateString();
                    stack.OpenComponent<MudText>(30);
                    stack.AddComponentParameter(31, "Align", Align.Center);
                    stack.AddComponentParameter(32, "Style", "width:fit-content; font-size:16px;");
                    stack.AddComponentParameter(33, "Class", "mt-2 ");
                    stack.AddAttribute(34, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(35, localizer.Keys["TermAndConditions:LastUpadte"]);
                        text.AddContent(36, ": ");
                        text.AddContent(37, dateText);
                    }));
                    stack.CloseComponent();

                    stack.OpenElement(39, "div");
                    stack.AddAttribute(40, "style", "width:fit-content");
                    stack.OpenComponent<MudSelect<string>>(41);
                    stack.AddComponentParameter(42, "Value", _selectedLanguageCulture);
                    // Selecting a language does not assign the value directly. OnLanguageChange
                    // first stores the editor text under the old language and only then switches.
                    stack.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, OnLanguageChange));
                    stack.AddComponentParameter(44, "Style", "width:190px; height:fit-content;");
                    stack.AddAttribute(45, "ChildContent", (RenderFragment)(select =>
                    {
                        // Adds one option per customer language, using the full culture name as
                        // the value, so it matches _selectedLanguageCulture as loaded from the
                        // localizer.
                        foreach (var language in LanguageService.CustomerLanguages)
                        {
                            select.OpenComponent<MudSelectItem<string>>(46);
                            select.AddComponentParameter(47, "Value", language.Culture);
                            select.AddAttribute(48, "ChildContent", (RenderFragment)(option =>
                            {
                                option.OpenElement(49, "img");
                                // The flag image path comes from the language Code, for example
                                // "/Images/" + Code + ".svg".
                                option.AddAttribute(50, "src", "/Images/" + language.Code + ".svg");
                                option.AddAttribute(51, "width", "20");
                                option.AddAttribute(52, "height", "20");
                                option.AddAttribute(53, "style", "margin-right:10px;border-radius:50%;");
                                option.CloseElement();
                                option.AddContent(54, localizer.Keys["Languages:" + language.Name]);
                            }));
                            select.CloseComponent();
                        }
                    }));
                    stack.CloseComponent();
                    stack.CloseElement();
                }));
                content.CloseComponent();
            }

            content.OpenComponent<MudItem>(55);
            content.AddComponentParameter(56, "Class", "mt-3");
            content.AddComponentParameter(57, "xs", 12);
            content.AddComponentParameter(58, "Style", "height: calc(100vh - 430px); overflow-y:auto; overflow-x:hidden;");
            content.AddAttribute(59, "ChildContent", (RenderFragment)(body =>
            {
                // Edit mode renders the editor and returns early, which skips the read-only markup
                // below.
                if (!LoggedUser.IsSupplier && _edit)
                {
                    body.OpenComponent<RichTextEditor>(60);
                    body.AddComponentParameter(61, "BodyContent", _tempBody);
                    // Passes only the prefix before the first hyphen, so "de-DE" becomes "de". A
                    // culture name with no hyphen is passed whole.
                    body.AddComponentParameter(62, "selectedLanguage", _selectedLanguageCulture.Split("-", StringSplitOptions.None)[0]);
                    body.AddComponentParameter(63, "localizations", localizations);
                    // Each render replaces _textEditor with the live editor instance, so later
                    // GetBodyContent and Refresh calls reach the component the user sees.
                    body.AddComponentReferenceCapture(64, editor => _textEditor = (RichTextEditor)editor);
                    body.CloseComponent();
                    return;
                }
                body.OpenElement(65, "div");
                body.AddAttribute(66, "style", "text-align:left;");
                body.OpenElement(67, "div");
                body.AddAttribute(68, "style", "text-align:left;");
                body.AddAttribute(69, "class");
                body.OpenElement(70, "span");
                body.AddAttribute(71, "style", "text-align:left; margin-top:0px !important");
                body.OpenComponent<MudText>(72);
                // Casting to MarkupString makes Blazor insert the stored HTML as markup rather
                // than as encoded text.
                body.AddAttribute(73, "ChildContent", (RenderFragment)(text => text.AddContent(74, (MarkupString)_tempBody)));
                body.CloseComponent();
                body.CloseElement();
                body.CloseElement();
                body.CloseElement();
            }));
            content.CloseComponent();

            if (!_edit)
            {
                // View mode renders the attachment block only when the view model lists at least
                // one file.
                if (SupplierRegistryPrePageViewModel.AttachmentFiles.Count() > 0)
                {
                    content.OpenElement(75, "div");
                    content.AddAttribute(76, "class", "mt-2");
                    content.AddAttribute(77, "style", "height: inherit; overflow-y: auto; overflow-x: hidden;");
                    foreach (var file in SupplierRegistryPrePageViewModel.AttachmentFiles)
                    {
                        content.OpenComponent<MudTooltip>(78);
                        content.AddComponentParameter(79, "Text", file.FileName);
                        content.AddComponentParameter(80, "Style", "text-transform:none;");
                        content.AddAttribute(81, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.OpenComponent<MudButton>(82);
                            tooltip.AddComponentParameter(83, "Style", "border-color: lightgrey; font-size:12px");
                            tooltip.AddComponentParameter(84, "DropShadow", false);
                            // A C# foreach gives each iteration its own `file` variable, so each
                            // button's lambda downloads its own attachment.
                            tooltip.AddComponentParameter(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadAttachment(file)));
                            tooltip.AddComponentParameter(86, "Class", "mx-2 mb-2 pa-2 rounded-0");
                            tooltip.AddComponentParameter(87, "Variant", Variant.Outlined);
                            tooltip.AddComponentParameter(88, "StartIcon", AttachIcon);
                            tooltip.AddComponentParameter(89, "Size", Size.Small);
                            tooltip.AddAttribute(90, "ChildContent", (RenderFragment)(button =>
                            {
                                button.OpenElement(91, "span");
                                button.AddAttribute(92, "style", "display: inline-block; text-transform: none;");
                                button.AddContent(93, file.FileName);
                                button.CloseElement();
                            }));
                            tooltip.CloseComponent();
                        }));
                        content.CloseComponent();
                    }
                    content.CloseElement();
                }
            }
            else
            {
                content.OpenComponent<MudItem>(94);
                content.AddComponentParameter(95, "xs", 12);
                content.AddComponentParameter(96, "sm", 12);
                content.AddComponentParameter(97, "Class", "mt-4 mb-2");
                content.AddAttribute(98, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudStack>(99);
                    item.AddComponentParameter(100, "Row", true);
                    item.AddComponentParameter(101, "Justify", Justify.SpaceBetween);
                    item.AddComponentParameter(102, "AlignItems", AlignItems.Center);
                    item.AddAttribute(103, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudFileUpload<IBrowserFile>>(104);
                        // The callback takes a single IBrowserFile, so each selection passes one
                        // file to UploadFiles.
                        stack.AddComponentParameter(105, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, UploadFiles));
                        stack.AddAttribute(106, "ActivatorContent", (RenderFragment)(upload =>
                        {
                            upload.OpenComponent<MudButton>(107);
                            upload.AddComponentParameter(109, "Variant", Variant.Filled);
                            upload.AddComponentParameter(110, "Color", Color.Primary);
                            upload.AddComponentParameter(111, "StartIcon", UploadIcon);
                            upload.AddAttribute(113, "ChildContent", (RenderFragment)(button => button.AddContent(114, localizer.Keys["Attachments:UploadFiles"])));
                            upload.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                content.CloseComponent();

                // With no attachments the container height is 0px, so the empty list takes no
                // space. Otherwise the container is 78px and the inner div scrolls past that
                // height.
                bool hasAttachments = SupplierRegistryPrePageViewModel.AttachmentFiles != null && SupplierRegistryPrePageViewModel.AttachmentFiles.Count() > 0;
                content.OpenComponent<MudItem>(115);
                content.AddComponentParameter(116, "xs", 12);
                content.AddComponentParameter(117, "sm", 12);
                content.AddComponentParameter(118, "Class", "mt-4");
                content.AddComponentParameter(119, "Style", hasAttachments ? "height:78px;" : "height:0px;");
                content.AddAttribute(120, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(121, "div");
                    item.AddAttribute(122, "style", "max-height: 78px; overflow-y: auto; overflow-x: hidden;");
                    if (SupplierRegistryPrePageViewModel.AttachmentFiles != null && SupplierRegistryPrePageViewModel.AttachmentFiles.Count() > 0)
                    {
                        foreach (var attachment in SupplierRegistryPrePageViewModel.AttachmentFiles)
                        {
                            item.OpenComponent<MudButton>(123);
                            item.AddComponentParameter(124, "Style", "border-color: lightgrey; font-size:12px");
                            item.AddComponentParameter(125, "DropShadow", false);
                            item.AddComponentParameter(126, "Class", "mx-2 mb-2 pa-2 rounded-0");
                            item.AddComponentParameter(127, "Variant", Variant.Outlined);
                            item.AddComponentParameter(128, "StartIcon", AttachIcon);
                            item.AddComponentParameter(129, "Size", Size.Small);
                            item.AddAttribute(130, "ChildContent", (RenderFragment)(button =>
                            {
                                button.OpenElement(131, "span");
                                button.AddAttribute(132, "style", "display: inline-block; text-transform:none;");
                                button.AddContent(133, attachment.FileName);
                                button.CloseElement();
                                button.OpenElement(135, "span");
                                button.AddAttribute(136, "class", "ml-1");
                                button.AddAttribute(137, "style", "display: inline-block; cursor: pointer; font-size: 16px;");
                                // The × span deletes the attachment captured for this iteration
                                // through RemoveAttachment. It does not ask for confirmation.
                                button.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveAttachment(attachment)));
                                button.AddContent(139, "×");
                                button.CloseElement();
                            }));
                            item.CloseComponent();
                        }
                    }
                    item.CloseElement();
                }));
                content.CloseComponent();
            }

            if (!LoggedUser.IsSupplier && _edit)
            {
                content.OpenComponent<MudStack>(140);
                content.AddComponentParameter(141, "Class", "mt-3 pb-4");
                content.AddComponentParameter(142, "Row", true);
                content.AddComponentParameter(143, "Justify", Justify.FlexEnd);
                content.AddAttribute(144, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<SaveButton>(145);
                    stack.AddComponentParameter(146, "ButtonText", localizer.Keys["Common:Save"]);
                    // Saving goes through SaveRegistryText, which first captures the editor text
                    // for the current language.
                    stack.AddComponentParameter(147, "OnSave", EventCallback.Factory.Create(this, SaveRegistryText));
                    stack.CloseComponent();
                }));
                content.CloseComponent();
            }
        }

        /// <summary>
        /// The steps run in a fixed order. The view model is built and terms are fetched. The
        /// localizer is bound and the culture recorded. Localizations are copied, editor content is
        /// chosen, and only then is the spinner removed. InitializeTextEditorContent depends on
        /// both the culture and the copied list being set first.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            SupplierRegistryPrePageViewModel = new SupplierRegistryPrePageViewModel(SettingService, SupplierRegistriesService, Configuration);

            _languageChanging = true;
            await SupplierRegistryPrePageViewModel.GetTermsAndConditionsAsync();

            // Info is set from the first term, and attachments are fetched, only when at least one
            // term came back.
            if (SupplierRegistryPrePageViewModel.Terms != null && SupplierRegistryPrePageViewModel.Terms.Count() > 0)
            {
                 SupplierRegistryPrePageViewModel.Info = SupplierRegistryPrePageViewModel.Terms.FirstOrDefault();
                await SupplierRegistryPrePageViewModel.GetAttachmentFiles();
            }
            localizer.InitLocalizedComponent(this);
            _selectedLanguageCulture = localizer.CurrentCulture.Name;
            // A null list is replaced with an empty one so the copy loop below runs zero times.
            if (SupplierRegistryPrePageViewModel.Info.Localizations == null)
            {
                SupplierRegistryPrePageViewModel.Info.Localizations = new List<InfoNewAdminLocalizationDto>();
            }
            foreach (var localization in SupplierRegistryPrePageViewModel.Info.Localizations)
            {
                // Each entry is copied into new DTO objects, so editing `localizations` does not
                // change Info.Localizations. Language is rebuilt from Id, Name and Code only, and
                // each source entry must have a non-null Language.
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
            _isLoading = false;
            _languageChanging = false;
            // Forces a render so the spinner is replaced by the loaded content.
            StateHasChanged();
            base.OnInitialized();
        }
        /// <summary>
        /// Finds the entry whose Language.Code equals the culture prefix. For example, with "fr-FR"
        /// and an "fr" entry whose Body is "&lt;p&gt;x&lt;/p&gt;", _tempBody becomes
        /// "&lt;p&gt;x&lt;/p&gt;". With no "fr" entry it stays "&lt;p&gt;&lt;br&gt;&lt;/p&gt;". A
        /// matching entry with a null Body gives "".
        /// </summary>
        private async Task InitializeTextEditorContent()
        {
            string lan = _selectedLanguageCulture.Split("-", StringSplitOptions.None)[0];
            var info = localizations.Where(l => l.Language.Code == lan)
                .FirstOrDefault();
            _tempBody = "<p><br></p>";                    //set editor to default value
                if (info != null)
                    _tempBody = info.Body ?? "";          //if info exists, set editor to saved content
        }
        /// <summary>
        /// Captures the current editor text, then sends only entries that have both a code and a
        /// non-blank body. A language whose text was cleared is stored as empty by
        /// TemporarySaveAnnouncement, so it is left out of the payload.
        /// </summary>
        private async Task SaveRegistryText()
        {
            //get current language text into info dto                                      
            await TemporarySaveAnnouncement();

            // Collect all valid localizations
            var validLocalizations = localizations
                .Where(l => !string.IsNullOrWhiteSpace(l.Language.Code) && !string.IsNullOrWhiteSpace(l.Body))
                .ToList();

            // AccessLevel depends on Type. When Type equals the name of
            // TermType.TermsAndCondition, the level is SupplierLoginAndGluon; any other Type gives
            // SuppliersRegistryPrePage. Category always receives Type itself.
            var newInfonew = new InfoNewAdminDto()
            {
                Id = SupplierRegistryPrePageViewModel.Info.Id,
                IsPublic = SupplierRegistryPrePageViewModel.Info.IsPublic,
                IsPrivate = SupplierRegistryPrePageViewModel.Info.IsPrivate,
                Localizations = new List<InfoNewAdminLocalizationDto>(validLocalizations),
                AccessLevel = SupplierRegistryPrePageViewModel.Type != VeldaBex.Common.Utilities.Enums.Enums.TermType.TermsAndCondition.ToString() ? (int)Enums.TermAccessLevel.SuppliersRegistryPrePage : (int)Enums.TermAccessLevel.SupplierLoginAndGluon,
                IsActive = true,
                Category = SupplierRegistryPrePageViewModel.Type
            };
            // The list above is built with the List copy constructor, which copies references, so
            // these are the same objects held in `localizations`. Setting Subject here changes the
            // working copy too. Every remaining entry already has a non-blank body, so all of them
            // get Subject = Type.
            newInfonew.Localizations.Where(l => !string.IsNullOrWhiteSpace(l.Body))
                .ToList()
                .ForEach(l => l.Subject = SupplierRegistryPrePageViewModel.Type);
            //Pass info dto to DB
            int updateResult = 0;
            // A positive Id means an existing record, which is updated. A true result reuses that
            // Id as the success marker, and a false result leaves updateResult at 0.
            if (newInfonew.Id > 0)
            {
                if(await SettingService.UpdateInfoNew(newInfonew, CancellationToken.None))
                    updateResult = newInfonew.Id;
            }
            else
            {
                // The returned Id is written back into Info so the next save takes the update
                // path. A result of 0 or less is stored as well, and the failure message is shown.
                updateResult = await SettingService.CreateInfoNew(newInfonew); // returns the newly created Id
                SupplierRegistryPrePageViewModel.Info.Id = updateResult;
            }

            // Show message and reload content
            if (updateResult > 0)
            {
                // UtcNow is stored and later shown with ToShortDateString without conversion, so
                // the displayed date is the UTC date.
                SupplierRegistryPrePageViewModel.Info.UpdatedAt = DateTime.UtcNow;
                // Replacing the working list drops languages that were cleared. If the current
                // language was one of them, InitializeTextEditorContent resets the editor to the
                // default "<p><br></p>".
                localizations = newInfonew.Localizations;
                await InitializeTextEditorContent();
                Snackbar.Add(localizer.Keys["Common:SaveSuccess"], Severity.Success);
            }
            else
            {
                Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
            }
            StateHasChanged();
        }

        /// <summary>
        /// The order matters. Text is stored under the old culture prefix before
        /// _selectedLanguageCulture changes; reversing the steps would file it under the new
        /// language. After that, the new language's body is loaded into _tempBody. Refresh then
        /// lets the editor pick up the new BodyContent. For example, switching from "en-US" to
        /// "de-DE" saves the "en" text and then loads the "de" text.
        /// </summary>
        private async Task OnLanguageChange(string selectedLanguage)
        {

            _languageChanging = true;

            //get current content before changing language
            await TemporarySaveAnnouncement();

            StateHasChanged();

            _selectedLanguageCulture = selectedLanguage;

            await InitializeTextEditorContent();

            _textEditor.Refresh();
            _languageChanging = false;
            StateHasChanged();
        }
        /// <summary>
        /// Reads the editor's HTML and turns the bare placeholder "&lt;p&gt;&lt;br&gt;&lt;/p&gt;"
        /// into an empty string. It then writes the result into the entry for the current culture
        /// prefix, creating that entry if it is missing. Empty bodies stay in the list until
        /// SaveRegistryText filters them out.
        /// </summary>
        public async Task TemporarySaveAnnouncement()    //store editor content into model for later saving
        {
            var bodyContent = "<p><br></p>";

            bodyContent = await _textEditor.GetBodyContent();
            // Normalize empty content
            if (bodyContent == "<p><br></p>")
                bodyContent = string.Empty;

            string lan = _selectedLanguageCulture.Split("-", StringSplitOptions.None)[0];
            Console.WriteLine("selected lan: " + lan);
            var info = localizations.Where(l => l.Language.Code == lan)
                .FirstOrDefault();
            if (info != null)                               //set save value to editor's content
            {
                info.Body = bodyContent;
            }
            else                                            //create new localization language for info when it doesn't exist
            {
                // The new entry has only Language.Code set, with no Id or Name. Its Subject is
                // filled in later, during save.
                info = new InfoNewAdminLocalizationDto()
                {
                    Body = bodyContent,
                    Language = new LanguageDto()
                    {
                        Code = lan
                    }
                };
                localizations.Add(info);                    //save into info.Localizations
            }
        }

        /// <summary>
        /// Leaving edit mode does not call TemporarySaveAnnouncement. The read-only view therefore
        /// shows _tempBody as it stood after the last load, language switch or save.
        /// </summary>
        private async Task Edit()
        {
            _edit = !_edit;
            StateHasChanged();
            
        }

        private async Task Back()
        {
            // A client-side navigation (no forced reload) that adds a normal history entry instead
            // of replacing the current one.
            NavManager.NavigateTo("/suppliers-registry", false, false);
            StateHasChanged();
        }

        /// <summary>
        /// Fetches the file stream by AttachmentId and streams it to the browser under the stored
        /// file name. A null stream ends the method with no message. The `using` disposes the
        /// stream reference after the JS call returns.
        /// </summary>
        private async Task DownloadAttachment(CustomersAttachmentDto selectedFile)
        {
            var fileStream = await AttachmentService.DownloadFile(selectedFile.AttachmentId, CancellationToken.None);
            if (fileStream != null)
            {
                string fileName = selectedFile.FileName;
                using var streamRef = new DotNetStreamReference(fileStream);
                await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
            }

        }
        /// <summary>
        /// Upload is handled by the view model. The re-render afterwards shows its updated
        /// attachment list.
        /// </summary>
        private async Task UploadFiles(IBrowserFile file)
        {
            await SupplierRegistryPrePageViewModel.UploadFiles(file);
            StateHasChanged();
        }
        /// <summary>
        /// Deletion is handled by the view model with no confirmation, and the re-render removes
        /// the button from the list.
        /// </summary>
        private async Task RemoveAttachment(CustomersAttachmentDto fileToRemove)
        {
            await SupplierRegistryPrePageViewModel.DeleteAttachmentFile(fileToRemove);
            StateHasChanged();
        }
    }
}
