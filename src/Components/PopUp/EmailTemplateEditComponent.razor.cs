/*
 * A MudBlazor dialog that edits one email template per language or, when SendEmailToSupplier is
 * set, writes an invitation to the companies in CompanyPageViewModel.SelectedCompanies. The markup
 * is built by hand in BuildRenderTree and its fragment methods. Inputs write straight into
 * SelectedEmailTemplate, while the body stays in the rich text editor and is read back through
 * GetBodyContent only on save, send or keyword insert. On start, the template for the current
 * culture's language is picked from SelectedEmailTemplateList and the type's keywords are loaded.
 * OnAfterRender then snapshots subject and body so Cancel and a language switch can roll them
 * back. Save and send both run the mandatory keyword check first, which can stop them through a
 * warning dialog.
 */
using Application.ViewModels.CompanyPageViewModel;
using Application.ViewModels.EmailViewModel;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.RichTextEditor;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

using SDK.Interfaces.Email;
using SDK.Interfaces.Settings;

using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Common.Utilities;

namespace VeldaBex.Portal.Components.PopUp
{
    /// <summary>
    /// Derives from ComponentBase with no .razor markup, so every layout change goes through the
    /// builder calls below.
    /// </summary>
    public class EmailTemplateEditComponent : ComponentBase
    {
        /// <summary>
        /// Holds one template per language, matched on LanguageCode against the neutral culture
        /// part; on duplicates the first match wins. The chosen item is edited in place, so the
        /// caller's list object sees the edits unless Cancel or a language switch restores them. A
        /// language with no entry gets a new template that is not added to this list.
        /// </summary>
        [Parameter] public List<EmailTemplateDto> SelectedEmailTemplateList { get; set; } = [];

        [Inject] private IEmailService EmailService { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private ISettingsService SettingsService { get; set; }
        /// <summary>
        /// Supplies the localized texts through Keys and the current culture used to pick the
        /// starting language and template.
        /// </summary>
        [Inject] private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Used as a localizer key for both the Save and the Send button text, not as literal text.
        /// </summary>
        [Parameter] public string OkButtonText { get; set; } = "Common:Update";

        /// <summary>
        /// Supplied by the MudBlazor dialog host; Cancel, Edit, UpdateTemplate and Invite end the
        /// dialog through it, so the component has to be opened as a dialog.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public CompanyPageViewModel CompanyPageViewModel { get; set; }

        /// <summary>
        /// When null, UpdateTemplate skips saving and only closes the dialog with the edited
        /// template as its result.
        /// </summary>
        [Parameter]
        public EmailTemplatePageViewModel _emailsPageViewModel { get; set; }

        [Parameter]
        public List<LanguageDto> allLanguages { get; set; } = new();

        [Parameter]
        public string ComponentTitle { get; set; } = string.Empty;

        /// <summary>
        /// Subject and body as the shown template was first rendered, restored by Cancel and by a
        /// confirmed language switch to drop unsaved edits.
        /// </summary>
        private string _subjectBackup { get; set; } = string.Empty;
        private string _bodyBackup { get; set; } = string.Empty;
        /// <summary>
        /// The template that the two backups belong to; OnAfterRender compares it to
        /// SelectedEmailTemplate to notice that another template is now shown.
        /// </summary>
        private EmailTemplateDto _backupTemplate;

        /// <summary>
        /// Holds "emailSubject" after the subject field gets focus and "body" after the editor item
        /// does. SelectKeyword checks only for "emailSubject", so any other value, including empty,
        /// sends keywords into the body.
        /// </summary>
        private string lastFocusedField = string.Empty;

        /// <summary>
        /// The template shown and edited; replaced on init and on language change by an item from
        /// SelectedEmailTemplateList or by a new object.
        /// </summary>
        public EmailTemplateDto SelectedEmailTemplate { get; set; } = new();

        /// <summary>
        /// A negative value means none was given, and OnInitializedAsync then takes the type from
        /// the culture-matched template. The value also picks the keyword set and the read-only
        /// template name.
        /// </summary>
        [Parameter]
        public int SelectedTemplpateType { get; set; } = -1;

        /// <summary>
        /// Switches the dialog between template editing (status, template name, Save) and sending
        /// invitations (recipient chips, Send); it also skips the unsaved-changes warning on a
        /// language switch.
        /// </summary>
        [Parameter]
        public bool SendEmailToSupplier { get; set; } = false;

        /// <summary>
        /// Replaced by the reference capture when the editor renders, so handlers read the body
        /// from the live editor instance.
        /// </summary>
        private VeldaBex.Portal.Components.RichTextEditor.RichTextEditor _textEditor { get; set; } = new();

        /// <summary>
        /// Keywords for the template type, loaded once in OnInitializedAsync; while null, no
        /// keyword chips show and the mandatory check passes.
        /// </summary>
        private List<EmailKeyWordDto>? _templateKeywords { get; set; }

        private bool open { get; set; } = false;

        /// <summary>
        /// Language shown in the select; null when no language matches the culture, and the
        /// select's Value then falls back to 0.
        /// </summary>
        private LanguageDto _selectedLanguageDto = new LanguageDto();


        /// <summary>
        /// DialogContent and DialogActions are handed to MudDialog as render fragments built by the
        /// methods below. Sequence numbers must stay constant per call site for Blazor's diffing;
        /// numbers inside loops repeat on each pass, which is expected, and gaps between them do no
        /// harm.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDivider>(0);
            builder.CloseComponent();
            builder.OpenComponent<MudDialog>(2);
            builder.AddComponentParameter(3, "Style", "width:85%; border-radius: 8px; overflow-x:hidden ");
            builder.AddComponentParameter(4, "DialogContent", (RenderFragment)BuildDialogContent);
            builder.AddComponentParameter(100, "DialogActions", (RenderFragment)BuildDialogActions);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the grid in a container fixed at 500px high that scrolls in both directions, so
        /// the editor and fields do not grow the dialog.
        /// </summary>
        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "style");
            builder.OpenComponent<MudContainer>(7);
            builder.AddComponentParameter(8, "Style", "padding-top:30px; overflow-y:auto; overflow-x:auto; height:500px; ");
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(containerBuilder =>
            {
                containerBuilder.OpenComponent<MudGrid>(10);
                containerBuilder.AddComponentParameter(11, "Spacing", 3);
                containerBuilder.AddComponentParameter(12, "Style", "width:100%");
                containerBuilder.AddComponentParameter(13, "ChildContent", (RenderFragment)BuildGridContent);
                containerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(14);
            builder.AddComponentParameter(15, "xs", 12);
            builder.AddComponentParameter(16, "sm", 5);
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(18, "div");
                itemBuilder.AddAttribute(19, "class", "allLabels employeeSettingsTitleCss");
                itemBuilder.AddContent(20, localizer.Keys["Common:Language"]);
                itemBuilder.AddMarkupContent(21, "*");
                itemBuilder.CloseElement();
                itemBuilder.OpenComponent<MudSelect<int>>(23);
                // Text is the Name looked up again in allLanguages, which gives null if that name
                // is not in the list. Value carries the Id, which is what OnLanguageChange
                // receives.
                itemBuilder.AddComponentParameter(24, "Text", _selectedLanguageDto != null ? allLanguages.FirstOrDefault(l => l.Name == _selectedLanguageDto.Name)?.Name : string.Empty);
                itemBuilder.AddComponentParameter(25, "Value", _selectedLanguageDto?.Id ?? 0);
                // The select is driven by _selectedLanguageDto, which the handler changes only
                // after the warning is accepted or skipped.
                itemBuilder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<int>(this, OnLanguageChange));
                itemBuilder.AddComponentParameter(27, "Style", "height: fit-content;");
                itemBuilder.AddComponentParameter(28, "ChildContent", (RenderFragment)(selectBuilder =>
                {
                    foreach (LanguageDto entry in allLanguages)
                    {
                        selectBuilder.OpenComponent<MudSelectItem<int>>(29);
                        selectBuilder.AddComponentParameter(30, "Value", entry.Id);
                        selectBuilder.AddComponentParameter(31, "ChildContent", (RenderFragment)(entryBuilder =>
                        {
                            // Options show the localized "Languages:" key for each name, while
                            // Text above shows the raw Name.
                            entryBuilder.AddContent(32, localizer.Keys["Languages:" + entry.Name]);
                        }));
                        selectBuilder.CloseComponent();
                    }
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Send mode lists the recipients. CompanyPageViewModel is dereferenced here without a
            // check, so it is required whenever SendEmailToSupplier is true.
            if (SendEmailToSupplier)
            {
                builder.OpenComponent<MudItem>(33);
                builder.AddComponentParameter(34, "xs", 12);
                builder.AddComponentParameter(35, "sm", 12);
                builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(37, "div");
                    itemBuilder.AddAttribute(38, "class", "allLabels employeeSettingsTitleCss");
                    itemBuilder.AddContent(39, localizer.Keys["Common:SendTo"]);
                    itemBuilder.CloseElement();
                    itemBuilder.OpenComponent<MudStack>(41);
                    itemBuilder.AddComponentParameter(42, "Spacing", 1);
                    itemBuilder.AddComponentParameter(43, "Justify", Justify.FlexStart);
                    itemBuilder.AddComponentParameter(44, "Row", true);
                    itemBuilder.AddComponentParameter(45, "Style", "overflow:auto");
                    itemBuilder.AddComponentParameter(46, "ChildContent", (RenderFragment)(stackBuilder =>
                    {
                        foreach (ViewOrganizationDto item in CompanyPageViewModel.SelectedCompanies)
                        {
                            stackBuilder.OpenComponent<MudChip<string>>(47);
                            stackBuilder.AddComponentParameter(48, "Size", Size.Small);
                            stackBuilder.AddComponentParameter(49, "Color", Color.Primary);
                            stackBuilder.AddComponentParameter(50, "ChildContent", (RenderFragment)(chipBuilder =>
                            {
                                chipBuilder.AddContent(51, item.Name);
                            }));
                            stackBuilder.CloseComponent();
                        }
                    }));
                    itemBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Edit mode only: the status switch and the read-only template name.
            if (!SendEmailToSupplier)
            {
                builder.OpenComponent<MudItem>(52);
                builder.AddComponentParameter(53, "xs", 12);
                builder.AddComponentParameter(54, "sm", 1);
                builder.AddComponentParameter(55, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(56, "div");
                    itemBuilder.AddAttribute(57, "class", "allLabels employeeSettingsTitleCss");
                    itemBuilder.AddContent(58, localizer.Keys["Common:Status"]);
                    itemBuilder.CloseElement();
                    itemBuilder.OpenComponent<MudSwitch<bool>>(60);
                    itemBuilder.AddComponentParameter(61, "Color", Color.Primary);
                    itemBuilder.AddComponentParameter(62, "Value", SelectedEmailTemplate.IsActive);
                    // Writes IsActive straight onto the template; Cancel restores only subject and
                    // body, so this change stays on the object.
                    itemBuilder.AddComponentParameter(63, "ValueChanged", EventCallback.Factory.Create<bool>(this, value =>
                    {
                        SelectedEmailTemplate.IsActive = value;
                    }));
                    itemBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudItem>(65);
                builder.AddComponentParameter(66, "xs", 12);
                builder.AddComponentParameter(67, "sm", 6);
                builder.AddComponentParameter(68, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(69, "div");
                    itemBuilder.AddAttribute(70, "class", "allLabels employeeSettingsTitleCss");
                    itemBuilder.AddContent(71, localizer.Keys["EmailTemplates:Template"]);
                    itemBuilder.CloseElement();
                    // Casting the int to the enum and interpolating it yields the member name. A
                    // value with no member, such as -1, yields its digits, which gives a key like
                    // "EmailTemplatesType:-1".
                    string templateName = localizer.Keys[$"EmailTemplatesType:{(VeldaBex.Common.Utilities.Enums.Enums.EmailTemplate)SelectedTemplpateType}"] ?? string.Empty;
                    itemBuilder.OpenComponent<MudTextField<string>>(72);
                    itemBuilder.AddComponentParameter(73, "ReadOnly", true);
                    itemBuilder.AddComponentParameter(74, "Value", templateName);
                    itemBuilder.AddComponentParameter(75, "Disabled", true);
                    itemBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudItem>(76);
            builder.AddComponentParameter(77, "xs", 12);
            builder.AddComponentParameter(78, "sm", 12);
            builder.AddComponentParameter(79, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(80, "div");
                itemBuilder.AddAttribute(81, "class", "allLabels employeeSettingsTitleCss");
                itemBuilder.AddContent(82, localizer.Keys["Common:Subject"]);
                itemBuilder.CloseElement();
                itemBuilder.OpenComponent<MudTextField<string>>(84);
                // Marks the subject as last focused, so a following keyword click appends to the
                // subject instead of the body.
                itemBuilder.AddComponentParameter(85, "onfocus", new Action(() => SetLastFocusedField("emailSubject")));
                itemBuilder.AddComponentParameter(86, "id", "emailSubject");
                // Immediate makes MudBlazor raise ValueChanged on each keystroke, so
                // SelectedEmailTemplate.Subject is current when a keyword is appended or the
                // template is saved.
                itemBuilder.AddComponentParameter(87, "Immediate", true);
                itemBuilder.AddComponentParameter(88, "Value", SelectedEmailTemplate.Subject);
                itemBuilder.AddComponentParameter(89, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
                {
                    SelectedEmailTemplate.Subject = value;
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(91);
            builder.AddComponentParameter(92, "xs", 12);
            builder.AddComponentParameter(93, "Style", "height:300px;");
            // A focus event on this item records "body"; because SelectKeyword treats anything but
            // "emailSubject" as the body, its effect is to clear an earlier subject marker.
            builder.AddComponentParameter(94, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => SetLastFocusedField("body")));
            builder.AddComponentParameter(95, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<VeldaBex.Portal.Components.RichTextEditor.RichTextEditor>(96);
                itemBuilder.AddComponentParameter(97, "PlaceHolderText", localizer.Keys["EmailTemplates:TextEditorPlaceHolder"]);
                // The body is only the editor's starting content; typing stays in the editor until
                // GetBodyContent copies it back into SelectedEmailTemplate.Body.
                itemBuilder.AddComponentParameter(98, "BodyContent", SelectedEmailTemplate.Body ?? string.Empty);
                // Keeps the rendered editor instance so the handlers can read its content.
                itemBuilder.AddComponentReferenceCapture(99, value =>
                {
                    _textEditor = (VeldaBex.Portal.Components.RichTextEditor.RichTextEditor)value;
                });
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(101);
            builder.AddComponentParameter(102, "Spacing", 0);
            builder.AddComponentParameter(103, "Class", "w-100");
            builder.AddComponentParameter(104, "ChildContent", (RenderFragment)(outerBuilder =>
            {
                outerBuilder.OpenComponent<MudDivider>(105);
                outerBuilder.CloseComponent();
                outerBuilder.OpenComponent<MudStack>(107);
                outerBuilder.AddComponentParameter(108, "Style", "padding: 17px 32px;");
                outerBuilder.AddComponentParameter(109, "Spacing", 3);
                outerBuilder.AddComponentParameter(110, "Justify", Justify.SpaceBetween);
                outerBuilder.AddComponentParameter(111, "AlignItems", AlignItems.Center);
                outerBuilder.AddComponentParameter(112, "Row", true);
                outerBuilder.AddComponentParameter(113, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenComponent<MudStack>(114);
                    rowBuilder.AddComponentParameter(115, "Justify", Justify.FlexStart);
                    rowBuilder.AddComponentParameter(116, "AlignItems", AlignItems.Center);
                    rowBuilder.AddComponentParameter(117, "Row", true);
                    rowBuilder.AddComponentParameter(118, "Style", "max-width:640px; overflow-x:auto");
                    rowBuilder.AddComponentParameter(119, "ChildContent", (RenderFragment)(keywordsBuilder =>
                    {
                        // Chips appear once the keywords have loaded; each chip inserts its full
                        // keyword through SelectKeyword.
                        if (_templateKeywords != null && _templateKeywords.Any())
                        {
                            foreach (EmailKeyWordDto keyword in _templateKeywords)
                            {
                                keywordsBuilder.OpenComponent<MudChip<string>>(120);
                                keywordsBuilder.AddComponentParameter(121, "Class", "p-1");
                                keywordsBuilder.AddComponentParameter(122, "Style", "min-width:115px;");
                                keywordsBuilder.AddComponentParameter(123, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectKeyword(keyword.KeyWord)));
                                keywordsBuilder.AddComponentParameter(124, "Color", Color.Primary);
                                keywordsBuilder.AddComponentParameter(125, "ChildContent", (RenderFragment)(chipBuilder =>
                                {
                                    // Trim('%') strips leading and trailing percent signs from the
                                    // label only, e.g. %Name% shows as Name while SelectKeyword
                                    // still inserts %Name%.
                                    chipBuilder.AddContent(126, keyword.KeyWord.Trim('%'));
                                }));
                                keywordsBuilder.CloseComponent();
                            }
                        }
                    }));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudStack>(128);
                    rowBuilder.AddComponentParameter(129, "Spacing", 3);
                    rowBuilder.AddComponentParameter(130, "Justify", Justify.FlexEnd);
                    rowBuilder.AddComponentParameter(131, "AlignItems", AlignItems.Center);
                    rowBuilder.AddComponentParameter(132, "Row", true);
                    rowBuilder.AddComponentParameter(133, "ChildContent", (RenderFragment)(buttonsBuilder =>
                    {
                        buttonsBuilder.OpenComponent<NewBackAndCancelButton>(134);
                        buttonsBuilder.AddComponentParameter(135, "OnClick", EventCallback.Factory.Create(this, Cancel));
                        buttonsBuilder.AddComponentParameter(136, "ButtonText", localizer.Keys["Common:Cancel"]);
                        buttonsBuilder.CloseComponent();

                        // Edit mode adds Save and returns from the fragment, so Send is not added;
                        // send mode falls through to the Send button.
                        if (!SendEmailToSupplier)
                        {
                            buttonsBuilder.OpenComponent<PrimaryButtonSave>(137);
                            buttonsBuilder.AddComponentParameter(138, "OnClick", EventCallback.Factory.Create(this, UpdateTemplate));
                            buttonsBuilder.AddComponentParameter(139, "ButtonText", localizer.Keys[OkButtonText]);
                            buttonsBuilder.CloseComponent();
                            return;
                        }

                        buttonsBuilder.OpenComponent<PrimaryButtonSend>(140);
                        buttonsBuilder.AddComponentParameter(141, "OnClick", EventCallback.Factory.Create(this, Invite));
                        buttonsBuilder.AddComponentParameter(142, "ButtonText", localizer.Keys[OkButtonText]);
                        buttonsBuilder.CloseComponent();
                    }));
                    rowBuilder.CloseComponent();
                }));
                outerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs after every render, and takes the backup only when another template is shown, so
        /// the typing in between stays out of it.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (_backupTemplate != SelectedEmailTemplate)
            {
                _backupTemplate = SelectedEmailTemplate;
                _subjectBackup = SelectedEmailTemplate.Subject;
                _bodyBackup = SelectedEmailTemplate.Body;
            }

            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// Blazor calls OnInitialized before this method, so SelectedEmailTemplate here is already
        /// the culture-matched template or a new one, and it can supply the type when none was
        /// passed.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (SelectedTemplpateType < 0)
            {
                SelectedTemplpateType = SelectedEmailTemplate.TemplateType;
            }

            // If this call yields, Blazor renders once before the keywords arrive.
            // CancellationToken.None means closing the dialog does not stop the request.
            _templateKeywords = await EmailService.GetKeywords(SelectedTemplpateType, CancellationToken.None);

            localizer.InitLocalizedComponent(this);

            // Compares only the neutral part of the culture, e.g. "de-CH" becomes "de". No match
            // leaves _selectedLanguageDto null: the language select then shows none.
            _selectedLanguageDto = allLanguages.Where(l => l.Code == localizer.CurrentCulture.Name.Split('-')[0]).FirstOrDefault();

            // Repeats the culture-based choice from OnInitialized, so the template shown after the
            // keywords load is the same one; a culture such as "fr-FR" picks the first entry with
            // LanguageCode "fr".
            SelectedEmailTemplate =
                SelectedEmailTemplateList.Where(e => e.LanguageCode == localizer.CurrentCulture.Name.Split('-')[0])
                    .FirstOrDefault() ?? new EmailTemplateDto();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Runs first and synchronously, so the first render already shows the culture's language
        /// and template before the keyword call completes.
        /// </summary>
        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);

            _selectedLanguageDto = allLanguages.Where(l => l.Code == localizer.CurrentCulture.Name.Split('-')[0]).FirstOrDefault();

            SelectedEmailTemplate =
                SelectedEmailTemplateList.Where(e => e.LanguageCode == localizer.CurrentCulture.Name.Split('-')[0])
                    .FirstOrDefault() ?? new EmailTemplateDto();
            base.OnInitialized();
        }

        private void SetLastFocusedField(string fieldId)
        {
            lastFocusedField = fieldId;
        }

        /// <summary>
        /// Rolls the in-place edits back to the backup before cancelling, since
        /// SelectedEmailTemplate may be the caller's list item; the caller then receives a canceled
        /// dialog result.
        /// </summary>
        public void Cancel()
        {
            SelectedEmailTemplate.Subject = _subjectBackup;
            SelectedEmailTemplate.Body = _bodyBackup;
            MudDialog.Cancel();
        }

        /// <summary>
        /// Reads the editor content into Body and closes the dialog without passing a result value.
        /// </summary>
        public async Task Edit()
        {
            await _textEditor.GetBodyContent();
            SelectedEmailTemplate.Body = await _textEditor.GetBodyContent();
            MudDialog.Close();
        }

        /// <summary>
        /// Body has to be read from the editor first, because typing never updates
        /// SelectedEmailTemplate.Body and the mandatory check looks at Body.
        /// </summary>
        public async Task UpdateTemplate()
        {
            SelectedEmailTemplate.Body = await _textEditor.GetBodyContent();

            if (!await HasMandatoryKeywordsWarningContinue())
            {
                return;
            }

            // Stamps the type and the selected language onto the template before saving, so a
            // template created at init or on a language switch carries the type and language shown
            // in the dialog.
            if (_emailsPageViewModel != null)
            {
                SelectedEmailTemplate.TemplateType = SelectedTemplpateType;
                SelectedEmailTemplate.LanguageCode = _selectedLanguageDto.Code;
                SelectedEmailTemplate.LanguageId = _selectedLanguageDto.Id;

                // A false result keeps the dialog open with an error so the edits are not lost;
                // success, or a null view model, closes it with the template as the result.
                if (!await _emailsPageViewModel.UpdateTemplate(SelectedEmailTemplate))
                {
                    Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
                    return;
                }
            }

            MudDialog.Close(SelectedEmailTemplate);
            StateHasChanged();
        }

        /// <summary>
        /// In edit mode, a confirmed warning first restores the current template's subject and body
        /// from the backup. This discards the edits to the language being left instead of leaving
        /// them on its list item.
        /// </summary>
        private async Task OnLanguageChange(int selectedLanguage)
        {
            if (!SendEmailToSupplier)
            {
                var parameters = new DialogParameters { { "ContentText", localizer.Keys["Common:ChangesWillBeLost"] } };
                var options = new DialogOptions { MaxWidth = MaxWidth.Medium };
                var warningDialog = DialogService.Show<WarningPopUpComponent>("", parameters, options);
                var result = await warningDialog.Result;

                if (result.Canceled)
                {
                    return;
                }

                SelectedEmailTemplate.Subject = _subjectBackup;
                SelectedEmailTemplate.Body = _bodyBackup;
            }

            // Looks up the language by Id, then the template by the language's Code. A language
            // with no template gets a fresh, active one of the current type that exists only in
            // SelectedEmailTemplate until it is saved.
            LanguageDto lang = allLanguages.FirstOrDefault(l => l.Id == selectedLanguage);
            _selectedLanguageDto = lang;

            var currTemplate = SelectedEmailTemplateList.Where(e => e.LanguageCode == lang.Code).FirstOrDefault();
            if (currTemplate == null)
            {
                currTemplate = new EmailTemplateDto
                {
                    TemplateType = SelectedTemplpateType,
                    LanguageId = selectedLanguage,
                    LanguageCode = _selectedLanguageDto.Code,
                    IsActive = true
                };
            }

            SelectedEmailTemplate = currTemplate;

            // The re-render shows the new template, and OnAfterRender then takes new backups
            // because the template object changed.
            StateHasChanged();
        }

        /// <summary>
        /// Only re-renders when CompanyPageViewModel is null. On success the dialog closes without
        /// a result; on failure an error shows and the dialog stays open for another try.
        /// </summary>
        public async Task Invite()
        {
            if (CompanyPageViewModel != null)
            {
                SelectedEmailTemplate.Body = await _textEditor.GetBodyContent();

                if (!await HasMandatoryKeywordsWarningContinue())
                {
                    return;
                }

                bool response = await CompanyPageViewModel.InviteOrganizations(SelectedEmailTemplate);

                if (response)
                {
                    Snackbar.Add(localizer.Keys["Company:InviteSuccess"], Severity.Success);
                    MudDialog.Close();
                }
                else
                {
                    Snackbar.Add(localizer.Keys["Company:InviteFail"], Severity.Error);
                }
            }

            StateHasChanged();
        }

        /// <summary>
        /// A subject insert appends with no separator and clears the focus marker, e.g. subject
        /// "Hello" plus %Name% becomes "Hello%Name%", and the next chip goes to the body. A body
        /// insert reads the editor, appends a space and the keyword, and stores the result in Body
        /// for the re-render.
        /// </summary>
        private async Task SelectKeyword(string keyWord)
        {
            if (lastFocusedField == "emailSubject")
            {
                SelectedEmailTemplate.Subject += keyWord;
                lastFocusedField = string.Empty;
            }
            else
            {
                string body = await _textEditor.GetBodyContent();
                SelectedEmailTemplate.Body = body + " " + keyWord;
            }

            StateHasChanged();
        }

        /// <summary>
        /// Returns true to go on and false to stop. Mandatory keywords found in the subject are
        /// dropped first, then those found in the body, and only the ones missing from both raise
        /// the warning. Example: mandatory A and B, the subject holds A and the body holds B, so
        /// the list ends empty and no dialog shows. String.Contains matches ordinally and
        /// case-sensitively.
        /// </summary>
        private async Task<bool> HasMandatoryKeywordsWarningContinue()
        {
            if (_templateKeywords == null || !_templateKeywords.Any())
            {
                return true;
            }

            List<string> mandatoryKeywords = _templateKeywords.Where(k => k.IsMandatory).Select(k => k.KeyWord).ToList();
            List<string> keywordsFound = new();
            foreach (string keyword in mandatoryKeywords)
            {
                if (SelectedEmailTemplate.Subject.Contains(keyword))
                {
                    keywordsFound.Add(keyword);
                }
            }
            mandatoryKeywords.RemoveAll(k => keywordsFound.Contains(k));

            foreach (string keyword in mandatoryKeywords)
            {
                if (SelectedEmailTemplate.Body.Contains(keyword))
                {
                    keywordsFound.Add(keyword);
                }
            }
            mandatoryKeywords.RemoveAll(k => keywordsFound.Contains(k));

            // Confirming the warning saves or sends anyway; cancelling it returns false, and the
            // caller leaves the dialog open.
            if (mandatoryKeywords.Any())
            {
                var parameters = new DialogParameters { { "ContentText", localizer.Keys["EmailTemplates:TemplateDontHaveMadatoryKeywords"] } };
                var options = new DialogOptions { MaxWidth = MaxWidth.Medium };
                var warningDialog = DialogService.Show<WarningPopUpComponent>("", parameters, options);
                var result = await warningDialog.Result;

                if (result.Canceled)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
