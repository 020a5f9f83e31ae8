/*
 * Implements a MudBlazor dialog for composing a new message or a reply to organisations.
 * Initialisation pre-fills the subject and, for a reply, looks up the sender's organisation
 * through the page view model. The recipient picker calls OnOrgNamesChanged, which maps the chosen
 * names to organisation Ids. Send assembles a message from the view model's template, those
 * recipients, its attachments, the subject and the editor body. It then saves the message and
 * closes the dialog with that message as the result.
 */
namespace VeldaBex.Portal.Components.PopUp;

using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.MessagesViewModel;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.RichTextEditor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;

public partial class MessagesEditComponent : ComponentBase
{

    /// <summary>
    /// Supplied by the surrounding MudBlazor dialog. Cancel and Send both end the dialog through
    /// it.
    /// </summary>
    [CascadingParameter] MudDialogInstance MudDialog { get; set; } = null!;
    [Parameter] public Guid? originalMessageId { get; set; }
    [Parameter] public string originalSubject { get; set; }
    [Parameter] public int originalSenderPartyId { get; set; }
    [Parameter] public bool isReply { get; set; }
    [Parameter] public bool IsSupplier { get; set; }
    private bool _languageChanging;

    private List<LanguageDto> _languageDtoList = new List<LanguageDto>();
    private LanguageDto _selectedLanguageDto = new LanguageDto();
    /// <summary>
    /// Gives the display name of a language option; a null option yields null.
    /// </summary>
    private Func<LanguageDto, string> convertFunc = ci => ci?.Name;
    private RichTextEditor _richEditor { get; set; } = new RichTextEditor();

    private MessageHeaderDto newMessage { get; set; } = new MessageHeaderDto();
    [Parameter] public List<ViewOrganizationDto> OrgsToSee { get; set; } = new List<ViewOrganizationDto>();
    private bool _loading = true;
    private string _selectedLanguageCulture = string.Empty;
    private string _selectedStatus = "Public";
    private string _tempSubject = string.Empty;
    private string _tempBody = string.Empty;
    /// <summary>
    /// Set to true when Send starts and reset only during initialisation, so SendDisabled keeps the
    /// button off after the first click.
    /// </summary>
    private bool isButtonPressed { get; set; }
    /// <summary>
    /// Ids of the chosen recipient organisations, rebuilt from names on every selection change. For
    /// suppliers it starts with the first visible organisation's Id.
    /// </summary>
    private List<int> orgIdsToSend = new List<int>();
    private string _selectedOrgName;
    private List<string> _selectedOrgNames = new List<string>();
    [Inject] private ILanguageContainerService localizer { get; set; } = null!;
    [Parameter] public MessagesPageViewModel _messagesPageViewModel { get; set; }
    [Inject] private ISettingsService SettingsService { get; set; }

    protected override async Task OnInitializedAsync()
    {
        isButtonPressed = false;
        // OrgsToSee is still empty when the dialog is opened before the page's organisations have
        // loaded; no name is then preselected. For a reply this value is replaced below.
        _selectedOrgName = OrgsToSee.FirstOrDefault()?.Name;
        _loading = true;
        localizer.InitLocalizedComponent(this);
        _selectedLanguageCulture = localizer.CurrentCulture.Name;
        if (originalSubject is not null)
        {
            _tempSubject = originalSubject;
        }
        if (isReply)
        {
            // For a reply, the sender's organisation is found by party Id and preselected by name.
            // Send still routes the reply by the party Id itself.
            _ReplyOrganization = await _messagesPageViewModel.GetReplyOrganization(originalSenderPartyId);
            _selectedOrgNames.Add(_ReplyOrganization.Name);
            _selectedOrgName = _ReplyOrganization.Name;
        }
        await InitializeTextEditorContent();
        // Cleared only after the editor content is initialised; Send reads the editor only once
        // this is false.
        _loading = false;
        if (IsSupplier)
        {
            orgIdsToSend.Add(OrgsToSee.FirstOrDefault().Id);
        }
        StateHasChanged();

        await base.OnInitializedAsync();
    }

    public void Cancel() => MudDialog.Cancel();
    private string GetPreviewText()
    {
        if (_selectedOrgNames.Count == 0)
            return "Select Organizations";

        return string.Join(", ", _selectedOrgNames);
    }
    private async Task InitializeTextEditorContent()
    {

        // Markup for an empty paragraph. Send treats an editor body equal to this markup as no
        // body at all.
        _tempBody = "<p><br></p>";
        StateHasChanged();
    }
    List<InfoNewAdminLocalizationDto> localizations = new List<InfoNewAdminLocalizationDto>();
    List<ViewOrganizationDto> _AllOrgs = new List<ViewOrganizationDto>();
    ViewOrganizationDto _ReplyOrganization { get; set; } = new ViewOrganizationDto();
    private void OnOrgNamesChanged(IEnumerable<string> selectedOrgNames)
    {
        // Replaced rather than appended to, so deselected names drop out. A name shared by several
        // organisations maps to the first match.
        orgIdsToSend = new List<int>();
        _selectedOrgNames = selectedOrgNames.ToList();
        foreach (var name in _selectedOrgNames)
        {
            orgIdsToSend.Add(OrgsToSee.Where(c => c.Name == name).FirstOrDefault().Id);
        }
        StateHasChanged();
    }


    public async Task Send()
    {
        isButtonPressed = true;
        // The view model supplies the base message; the fields set below overwrite it.
        newMessage = await _messagesPageViewModel.FillNewMessage();
        if (originalMessageId is not null)
        {
            newMessage.ParentMessageCode = originalMessageId;

        }

        newMessage.RecipientsIds = orgIdsToSend;
        // A positive sender party Id overrides the picked recipients. For example, 42 gives the
        // recipient list [42] whatever was selected.
        if (originalSenderPartyId > 0)
        {
            newMessage.RecipientsIds = new List<int> { originalSenderPartyId };
        }

        if (_messagesPageViewModel.Attachments.Any())
        {
            foreach (var attachment in _messagesPageViewModel.Attachments)
            {
                // Each attachment is flattened as "Item1|Item2|base64 of Item3"; bytes {1,2,3}
                // become "AQID".
                string serializedAttachment = $"{attachment.Item1}|{attachment.Item2}|{Convert.ToBase64String(attachment.Item3)}";
                newMessage.Attachments.Add(serializedAttachment);
            }
        }

        var tempBody = "";
        if (!_loading)
        {
            tempBody = await _richEditor.GetBodyContent();
            if (tempBody == "<p><br></p>") { tempBody = string.Empty; }

        }

        newMessage.Subject = _tempSubject;
        newMessage.MessageBody = tempBody;
        // The message is created before the dialog closes, so the caller receives the message that
        // was sent.
        await _messagesPageViewModel.CreateMessage(newMessage);
        MudDialog.Close(newMessage);
        StateHasChanged();

    }

    /// <summary>
    /// Blocks sending when the subject is blank, no recipient is chosen, or a send is already under
    /// way. Suppliers are checked by Ids because their first recipient is seeded without a selected
    /// name.
    /// </summary>
    private bool SendDisabled()
    {
        if (!IsSupplier)
        {
            return string.IsNullOrWhiteSpace(_tempSubject) || !_selectedOrgNames.Any() || isButtonPressed;
        }
        else
        {
            return string.IsNullOrWhiteSpace(_tempSubject) || !orgIdsToSend.Any() || isButtonPressed;
        }
    }
}
