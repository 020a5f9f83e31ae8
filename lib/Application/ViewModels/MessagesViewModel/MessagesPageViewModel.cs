/*
 * Holds one party's inbox, outbox and draft attachments for a messaging page. InitializeModel
 * loads the organisations a message can go to, then both boxes. GetNewMessages reloads both boxes
 * and replaces the lists. Each display mode has its own column in sortOrderMatrix, so the inbox
 * and outbox keep separate sort states. Draft files pile up in Attachments through UploadFiles and
 * are cleared only after CreateMessage returns.
 */
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Application.Services.Common;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Messages;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.MessagesViewModel;

/// <summary>The mailbox of a party (/messages, or a company's messages): its inbox and outbox, sorting, reading, sending and deleting.</summary>
public class MessagesPageViewModel
{
    /// <summary>Largest attachment read when no "MaxFileSize" (bytes) is configured.</summary>
    private const long DefaultMaxFileSize = 10 * 1024 * 1024;

    private readonly IMessagesService _messagesService;
    private readonly IOrganizationService _organizationService;
    private readonly IConfiguration _configuration;
    /// <summary>
    /// This is the party whose boxes are read and on whose behalf messages are marked read, deleted
    /// and sent.
    /// </summary>
    private readonly int _partyId;

    public MessagesPageViewModel(IMessagesService messagesService, IOrganizationService organizationService,
        ISettingsService settingsService, IConfiguration configuration, int partyId, ApiOptions apiOptions)
    {
        _messagesService = messagesService;
        _organizationService = organizationService;
        _configuration = configuration;
        _partyId = partyId;
    }

    /// <summary>
    /// Each value is used directly as a column index into sortOrderMatrix, so the numbering must
    /// stay 0 and 1.
    /// </summary>
    public enum MessageDisplayMode { Incoming = 0, Outgoing = 1 }

    public List<MessageHeaderDto> AllIncomingMessages { get; private set; } = new();
    public List<MessageHeaderDto> AllOutgoingMessages { get; private set; } = new();
    /// <summary>The organisations a message may go to: the buyer for suppliers, the suppliers for the buyer's staff.</summary>
    public List<ViewOrganizationDto> OrganizationsToShow { get; private set; } = new();
    public List<MessagesAttachmentDto> messageAttachments { get; private set; } = new();
    /// <summary>Files of the message being written: name, content type, content.</summary>
    public List<(string, string, byte[])> Attachments { get; } = new();
    public bool ShowMoreFilters { get; set; }
    /// <summary>Rows: 0 sender, 1 subject, 2 date; columns: MessageDisplayMode. 0 inactive, 1 ascending, 2 descending.</summary>
    public int[,] sortOrderMatrix { get; } = { { 0, 0 }, { 0, 0 }, { 2, 2 } };

    public async Task InitializeModel(bool isSupplier)
    {
        OrganizationsToShow = await _organizationService.GetViewOrganizationsAsync(suppliers: !isSupplier);
        await GetNewMessages();
    }

    public async Task GetNewMessages()
    {
        // The two calls run in sequence, and an exception from either one propagates.
        AllIncomingMessages = await _messagesService.GetIncomingMessagesAsync(_partyId);
        AllOutgoingMessages = await _messagesService.GetOutgoingMessagesAsync(_partyId);
    }

    /// <summary>
    /// Only headers whose IsRead equals false are counted.
    /// </summary>
    public Task<int> GetUnreadMessages() => Task.FromResult(AllIncomingMessages.Count(m => m.IsRead == false));

    public Task ReadMessage(MessageHeaderDto message) => _messagesService.MarkAsReadAsync(message.MessageCode, _partyId);

    /// <summary>
    /// When HasAttachments is not true, the list is reset to empty without a call, so the previous
    /// message's files don't linger.
    /// </summary>
    public async Task GetMessageAttachments(MessageHeaderDto message)
        => messageAttachments = message.HasAttachments == true ? await _messagesService.GetMessageAttachmentsAsync(message.MessageCode) : new();

    /// <summary>
    /// Both 0 (inactive) and 2 (descending) become 1, and only 1 becomes 2, so the first click on a
    /// column sorts it ascending.
    /// </summary>
    public int ToggleSortOrder(int order) => order == 1 ? 2 : 1;

    /// <summary>
    /// For example, the date row starts at 2 in both columns. Calling with criteria 2 in Incoming
    /// toggles it to 1 and sorts ascending; calling again gives 2 and sorts descending. Calling
    /// with criteria 1 instead sets subject to 1 and clears the date row to 0. A new list is
    /// returned and the input list is not reordered. The criteria value must be 0, 1 or 2, or the
    /// matrix index throws.
    /// </summary>
    public List<MessageHeaderDto> SortMessages(int criteria, MessageDisplayMode mode, List<MessageHeaderDto> messages)
    {
        var column = (int)mode;
        var order = ToggleSortOrder(sortOrderMatrix[criteria, column]);
        for (var row = 0; row < sortOrderMatrix.GetLength(0); row++) sortOrderMatrix[row, column] = 0;
        sortOrderMatrix[criteria, column] = order;
        if (criteria == 2)
            return (order == 1 ? messages.OrderBy(m => m.DateCreated) : messages.OrderByDescending(m => m.DateCreated)).ToList();
        // A null sender or subject is compared as an empty string, so it sorts first when
        // ascending.
        Func<MessageHeaderDto, string> key = criteria == 0 ? m => m.CreatedBy ?? string.Empty : m => m.Subject ?? string.Empty;
        // The comparison follows the current culture and ignores case.
        var comparer = StringComparer.Create(CultureInfo.CurrentCulture, ignoreCase: true);
        return (order == 1 ? messages.OrderBy(key, comparer) : messages.OrderByDescending(key, comparer)).ToList();
    }

    public string TruncateText(string text, int maxLength)
    {
        if (text is null) return string.Empty;
        // A text exactly maxLength long is returned unchanged. For example, "Hello world" with 5
        // gives "Hello...".
        return text.Length > maxLength ? text[..maxLength] + "..." : text;
    }

    public string ExtractPlainText(string html)
    {
        if (string.IsNullOrEmpty(html)) return string.Empty;
        // Each tag becomes a space so the words on either side stay apart. Decoding runs after the
        // tags are stripped, so an encoded "&lt;" is not removed as a tag. For example,
        // "<p>A&amp;B</p><p>C</p>" gives "A&B C" after the whitespace collapse below.
        var text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " "));
        return Regex.Replace(text, @"\s+", " ").Trim();
    }

    public async Task UploadFiles(IBrowserFile file)
    {
        // A missing or unparseable setting gives the 10 MiB default. A larger file is dropped
        // silently.
        var maxFileSize = long.TryParse(_configuration["MaxFileSize"], out var configured) ? configured : DefaultMaxFileSize;
        if (file.Size > maxFileSize) return;
        using var content = new MemoryStream();
        // The limit is passed on as well, because OpenReadStream's own default cap is far below it
        // and would throw for larger files.
        await file.OpenReadStream(maxFileSize).CopyToAsync(content);
        Attachments.Add((file.Name, file.ContentType, content.ToArray()));
    }

    /// <summary>
    /// Tuple equality compares the byte array by reference, so the tuple passed in must be the very
    /// item taken from Attachments.
    /// </summary>
    public void RemoveAttachment((string, string, byte[]) attachment) => Attachments.Remove(attachment);

    /// <summary>
    /// An unknown party yields an empty DTO rather than null.
    /// </summary>
    public async Task<ViewOrganizationDto> GetReplyOrganization(int partyId)
        => await _organizationService.GetViewOrganizationById(partyId, CancellationToken.None) ?? new();

    /// <summary>A message from this party, dated now; the back-end sets the sender's name from the signed-in user.</summary>
    public Task<MessageHeaderDto> FillNewMessage() => Task.FromResult(new MessageHeaderDto
    {
        SenderPartyId = _partyId,
        DateCreated = DateTime.Now,
        Attachments = new(),
        RecipientsIds = new(),
        Recipients = new(),
    });

    public async Task CreateMessage(MessageHeaderDto message)
    {
        await _messagesService.CreateMessageAsync(message);
        // The clear runs only after the create call returns, so the draft files stay if that call
        // throws.
        Attachments.Clear();
    }

    public async Task DeleteMessage(MessageHeaderDto message, bool asRecipient)
    {
        // The header is also removed from the matching local list, so the page updates without a
        // reload. It must be an item found in that list.
        await _messagesService.DeleteMessageAsync(message.MessageCode, _partyId, asRecipient);
        (asRecipient ? AllIncomingMessages : AllOutgoingMessages).Remove(message);
    }
}
