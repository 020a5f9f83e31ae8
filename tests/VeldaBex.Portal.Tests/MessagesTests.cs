/*
 * Exercises the messages page inside MainLayout and its MessagesPageViewModel against the store. A
 * test signs in as a party with SignIn and renders the page, or builds the view model directly;
 * signing in again before the next render switches whose mailbox is shown. The constructor stubs
 * the JS calls the page makes: window size, the rich text editor's HTML, and file downloads. The
 * download stub copies the streamed bytes into _downloaded so a test can compare them with the
 * uploaded file. The helpers read the component's lists (_allOrgs, _messagesToShow,
 * _allOutgoingMessages) to know when loading has finished and what the table currently holds.
 */
using Application.ViewModels.LayoutViewModel;
using Application.ViewModels.MessagesViewModel;
using Application.Services.Common;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Messages;
using SDK.Interfaces.Organization;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.Company;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService;
using VeldaBex.PortalService.Dtos;
using Xunit;
using static Application.ViewModels.MessagesViewModel.MessagesPageViewModel;

namespace VeldaBex.Portal.Tests;

public class MessagesTests : PortalTestContext
{
    /// <summary>The formatted body the editor hands over; its image carries a handler that must not reach the reader.</summary>
    private const string Body = "<p>Hello <strong>important</strong> tender.<img src=\"logo.png\" onerror=\"alert(1)\"></p>";
    /// <summary>
    /// Bytes of the first file the page downloads. It stays null until a download happens.
    /// </summary>
    private byte[] _downloaded;

    public MessagesTests()
    {
        // A mailbox takes a dozen calls to the back-end before it shows.
        DefaultWaitTimeout = TimeSpan.FromSeconds(15);
        // The WebAssembly host's configuration; no key of it is set here.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        // Answers the layout's size query with a fixed desktop-sized window.
        JSInterop.Setup<LayoutViewModel.WindowDimension>("getWindowDimensions").SetResult(new() { Width = 1400, Height = 900 });
        // The matcher accepts any arguments, so every editor instance hands over the same Body
        // whatever its id.
        JSInterop.Setup<string>("BlazoredTextEditor.getHTML", _ => true).SetResult(Body);
        // The stream is read while the call runs: the component disposes it right after.
        JSInterop.SetupVoid("downloadFileFromStream", call =>
        {
            // Argument 1 is the DotNetStreamReference. Its stream is copied synchronously inside
            // the handler, because afterwards it is gone.
            using var copy = new MemoryStream();
            ((DotNetStreamReference)call.Arguments[1]).Stream.CopyTo(copy);
            // The ??= keeps only the first download; later ones are read but not stored.
            _downloaded ??= copy.ToArray();
            return true;
        }).SetVoidResult();
    }

    private IRenderedComponent<MainLayout> RenderMessages()
    {
        var layout = Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => { b.OpenComponent<Pages.Messages>(0); b.CloseComponent(); })));
        // _allOrgs fills late in the page's loading sequence, so a non-empty list marks the
        // mailbox as ready.
        layout.WaitForAssertion(() => Assert.NotEmpty(layout.FindComponent<MessagesComponent>().Instance._allOrgs));
        return layout;
    }

    /// <summary>
    /// The rows the table currently lists, after the active tab, sort and filter have been applied.
    /// </summary>
    private static List<MessageHeaderDto> Shown(IRenderedComponent<MainLayout> layout) => layout.FindComponent<MessagesComponent>().Instance._messagesToShow;

    /// <summary>The outbox the page reloads once a message it sent is answered, before a test signs in as another user.</summary>
    private static List<MessageHeaderDto> Outbox(IRenderedComponent<MainLayout> layout) => layout.FindComponent<MessagesComponent>().Instance._allOutgoingMessages;

    /// <summary>
    /// The dialog counts as open once its RichTextEditor has rendered.
    /// </summary>
    private static IRenderedComponent<MessagesEditComponent> NewMessage(IRenderedComponent<MainLayout> layout)
    {
        layout.FindComponent<PrimaryButtonAddNew>().Find("button").Click();
        layout.WaitForAssertion(() => layout.FindComponent<VeldaBex.Portal.Components.RichTextEditor.RichTextEditor>());
        return layout.FindComponent<MessagesEditComponent>();
    }

    /// <summary>
    /// Raises the multi-select's SelectedValuesChanged with one organisation name. The returned
    /// task is not awaited; callers wait on the rendered result.
    /// </summary>
    private static void ChooseRecipient(IRenderedComponent<MessagesEditComponent> dialog, string name)
        => dialog.InvokeAsync(() => dialog.FindComponent<MudSelect<string>>().Instance.SelectedValuesChanged.InvokeAsync(new[] { name }));

    /// <summary>
    /// Matches the trimmed text exactly. First throws when no button has that text.
    /// </summary>
    private static IElement Button(IRenderedComponent<MainLayout> layout, string text) => layout.FindAll("button").First(b => b.TextContent.Trim() == text);

    /// <summary>Opens the selected row's menu and clicks one of its items.</summary>
    private static void RowAction(IRenderedComponent<MainLayout> layout, string action)
    {
        // Find takes the first menu button in the table. WaitForAssertion retries until it exists
        // and can be clicked.
        layout.WaitForAssertion(() => layout.Find("#messagePageTable .mud-menu button").Click());
        // Single fails unless exactly one item in the open popover contains the action's name.
        layout.WaitForAssertion(() => layout.FindAll(".mud-popover-open .mud-list-item").Single(i => i.TextContent.Contains(action)).Click());
    }

    [Fact]
    public void The_buyer_sends_a_formatted_message_with_a_file_that_the_supplier_reads_downloads_and_answers()
    {
        var file = new byte[] { 1, 2, 3, 250 };
        // Party 1 is the buying organisation; its user composes the message.
        SignIn(1, "Anna Papadopoulou");
        var buyer = RenderMessages();
        var dialog = NewMessage(buyer);
        ChooseRecipient(dialog, "Aegean Supplies S.A.");
        dialog.FindComponent<MudTextField<string>>().Find("input").Change("Tender documents");
        dialog.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(file, "offer.pdf", contentType: "application/pdf"));
        dialog.WaitForAssertion(() => Assert.Contains("offer", dialog.Markup));
        dialog.FindComponent<PrimaryButtonSend>().Find("button").Click();
        buyer.WaitForAssertion(() => Assert.Contains("The message was sent successfully.", buyer.Markup));
        // The message just sent is the last one the store holds.
        var sent = Store.Messages.Last();
        // It goes to party 2 only, and its body is exactly what the editor returned, unsanitised.
        // It must also appear in the buyer's reloaded outbox.
        buyer.WaitForAssertion(() => { Assert.Equal((2, Body), (sent.RecipientsIds.Single(), sent.MessageBody)); Assert.Contains(Outbox(buyer), m => m.MessageCode == sent.MessageCode); });

        // The newest message opens and is read at once; the seed message stays unread.
        SignIn(2, "Nikos Georgiou");
        var supplier = RenderMessages();
        // Opening the supplier's mailbox opens the newest message, which adds party 2 to that
        // message's readers.
        supplier.WaitForAssertion(() => Assert.Contains(2, sent.ReadByPartyIds));
        // The unread count passed to the browser is 1, which is the seed message.
        supplier.WaitForAssertion(() => Assert.Equal(1, JSInterop.Invocations["updateUnreadMessages"].Last().Arguments[0]));
        // Row 2 is the seed message, still shown in bold as unread.
        supplier.WaitForAssertion(() => Assert.Contains("font-weight: bold", supplier.Find("#messagePageTable tbody tr:nth-child(2)").InnerHtml));
        supplier.WaitForAssertion(() => Assert.Contains("Hello important tender.", supplier.Markup));
        // The formatting shows; the image's handler does not.
        supplier.WaitForAssertion(() => { Assert.Contains(supplier.FindAll("strong"), s => s.TextContent == "important"); Assert.Empty(supplier.FindAll("[onerror]")); });
        // The attachment button starts the download that the interop stub captures.
        supplier.WaitForAssertion(() => supplier.FindAll("button").Single(b => b.TextContent.Contains("offer.pdf")).Click());
        supplier.WaitForAssertion(() => Assert.Equal(file, _downloaded));

        RowAction(supplier, "Reply");
        supplier.WaitForAssertion(() => supplier.FindComponent<MessagesEditComponent>());
        var reply = supplier.FindComponent<MessagesEditComponent>();
        // The recipient box shows the buyer at once; Send is enabled once the reply's organisation is back.
        reply.WaitForAssertion(() => { Assert.Contains("VeldaBex Procurement", reply.Markup); Assert.False(reply.FindComponent<PrimaryButtonSend>().Find("button").HasAttribute("disabled")); });
        reply.FindComponent<PrimaryButtonSend>().Find("button").Click();
        supplier.WaitForAssertion(() =>
        {
            // The reply points to the sent message as its parent and goes to party 1 alone.
            Assert.Equal((sent.MessageCode, 1), (Store.Messages.Last().ParentMessageCode, Store.Messages.Last().RecipientsIds.Single()));
            Assert.Contains(Outbox(supplier), m => m.MessageCode == Store.Messages.Last().MessageCode);
        });

        SignIn(1, "Anna Papadopoulou");
        var thread = RenderMessages();
        // Back in the buyer's inbox, the supplier's reply is the first row, and its sender is
        // shown by organisation name.
        thread.WaitForAssertion(() => Assert.Equal((Store.Messages.Last().MessageCode, "Aegean Supplies S.A."), (Shown(thread)[0].MessageCode, Shown(thread)[0].CreatedBy)));
    }

    [Fact]
    public void Staff_search_and_sort_their_sent_messages_and_delete_one()
    {
        // An older sent message to party 3, five days old, gives the sent tab two rows to sort and
        // filter.
        var old = new Message { MessageCode = Guid.NewGuid(), SenderPartyId = 1, RecipientsIds = { 3 }, Subject = "Annual audit", MessageBody = "<p>Audit</p>", DateCreated = DateTime.UtcNow.AddDays(-5) };
        Store.Messages.Add(old);
        SignIn(1, "Anna Papadopoulou");
        var page = RenderMessages();
        // Tab 1 is the sent messages.
        page.WaitForAssertion(() => page.FindAll(".mud-tab")[1].Click());
        // The default sort is by date, newest first.
        page.WaitForAssertion(() => Assert.Equal(new[] { "Updated delivery terms", "Annual audit" }, Shown(page).Select(m => m.Subject)));

        Button(page, "By date").Click();
        page.WaitForAssertion(() => page.FindAll(".mud-popover-open .mud-list-item").Single(i => i.TextContent == "By subject").Click());
        // Sorting by subject puts "Annual audit" first.
        page.WaitForAssertion(() => Assert.Equal(new[] { "Annual audit", "Updated delivery terms" }, Shown(page).Select(m => m.Subject)));

        Button(page, "Show more filters").Click();
        // The filter box is revealed by "Show more filters" and matches on the subject text.
        page.FindComponent<MessagesComponent>().FindComponent<MudTextField<string>>().Find("input").Input("delivery");
        page.WaitForAssertion(() => Assert.Equal("Updated delivery terms", Assert.Single(Shown(page)).Subject));

        RowAction(page, "Delete");
        page.WaitForAssertion(() => page.FindComponent<DeletePopUpComponentVer2>().FindComponent<PrimaryButton>().Find("button").Click());
        // Store.Messages[0] is the seed message. Deleting from the sent tab sets only the sender's
        // flag, so no recipient's deletion list changes.
        page.WaitForAssertion(() => Assert.True(Store.Messages[0].DeletedBySender));
        Assert.Empty(Shown(page));
        Assert.Empty(Store.Messages[0].DeletedByPartyIds);
    }

    [Fact]
    public void After_a_delete_the_next_message_shows_its_own_attachments()
    {
        // The newest message to party 2 carries contract.pdf. The seed message gets terms.pdf, so
        // each has its own attachment.
        var contract = new Message { MessageCode = Guid.NewGuid(), SenderPartyId = 1, RecipientsIds = { 2 }, Subject = "Signed contract", MessageBody = "<p>Contract</p>", DateCreated = DateTime.UtcNow };
        Store.Messages.Add(contract);
        Store.MessageAttachments.Add(new MessageAttachment { Id = 1, MessageCode = contract.MessageCode, FileName = "contract.pdf", ContentType = "application/pdf", Content = new byte[] { 1 } });
        Store.MessageAttachments.Add(new MessageAttachment { Id = 2, MessageCode = Store.Messages[0].MessageCode, FileName = "terms.pdf", ContentType = "application/pdf", Content = new byte[] { 2 } });
        SignIn(2, "Nikos Georgiou");
        var page = RenderMessages();
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), b => b.TextContent.Contains("contract.pdf")));

        RowAction(page, "Delete");
        page.WaitForAssertion(() => page.FindComponent<DeletePopUpComponentVer2>().FindComponent<PrimaryButton>().Find("button").Click());
        page.WaitForAssertion(() =>
        {
            // After the delete, the seed message becomes the shown one. Only its own attachment
            // may appear, not the one of the message just removed.
            Assert.Equal("Updated delivery terms", Assert.Single(Shown(page)).Subject);
            Assert.Contains(page.FindAll("button"), b => b.TextContent.Contains("terms.pdf"));
            Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent.Contains("contract.pdf"));
        });
    }

    [Fact]
    public void Without_a_recipient_or_a_subject_nothing_can_be_sent()
    {
        SignIn(1, "Anna Papadopoulou");
        var count = Store.Messages.Count;
        var dialog = NewMessage(RenderMessages());
        IElement Send() => dialog.FindComponent<PrimaryButtonSend>().Find("button");
        // A new message starts with Send disabled.
        dialog.WaitForAssertion(() => Assert.True(Send().HasAttribute("disabled")));

        dialog.FindComponent<MudTextField<string>>().Find("input").Change("Offer");
        // A subject alone is not enough to send.
        dialog.WaitForAssertion(() => Assert.True(Send().HasAttribute("disabled")));
        ChooseRecipient(dialog, "Hellenic Tech Parts Ltd");
        dialog.WaitForAssertion(() => Assert.False(Send().HasAttribute("disabled")));

        // Clearing the subject again shows the field's Required message and disables Send, and
        // nothing reaches the store.
        dialog.FindComponent<MudTextField<string>>().Find("input").Change("");
        dialog.WaitForAssertion(() => Assert.Contains("Required", dialog.Markup));
        dialog.WaitForAssertion(() => Assert.True(Send().HasAttribute("disabled")));
        Assert.Equal(count, Store.Messages.Count);
    }

    [Fact]
    public async Task Read_state_and_deletion_belong_to_each_organisation()
    {
        // Builds the view model directly for a given party. The third constructor argument is null
        // because none of these calls use it.
        MessagesPageViewModel Mailbox(int partyId) => new(Services.GetRequiredService<IMessagesService>(), Services.GetRequiredService<IOrganizationService>(),
            null, Services.GetRequiredService<IConfiguration>(), partyId, Services.GetRequiredService<ApiOptions>());
        SignIn(1, "Anna Papadopoulou");
        var buyer = Mailbox(1);
        await buyer.InitializeModel(isSupplier: false);
        // Party 1 may write to the three supplier organisations, listed in this order.
        Assert.Equal(new[] { "Aegean Supplies S.A.", "Hellenic Tech Parts Ltd", "Olympus Logistics" }, buyer.OrganizationsToShow.Select(o => o.Name));
        var message = await buyer.FillNewMessage();
        // One message to two recipients tests that each recipient's read and delete state is kept
        // apart.
        message.RecipientsIds.AddRange(new[] { 2, 3 });
        message.Subject = "Price list";
        await buyer.CreateMessage(message);

        SignIn(2, "Nikos Georgiou");
        var aegean = Mailbox(2);
        await aegean.InitializeModel(isSupplier: true);
        // A supplier may only write to the buyer.
        Assert.Equal("VeldaBex Procurement", Assert.Single(aegean.OrganizationsToShow).Name);
        // Two unread for party 2: the seed message and "Price list".
        Assert.Equal(2, await aegean.GetUnreadMessages());
        var received = aegean.AllIncomingMessages.Single(m => m.Subject == "Price list");
        await aegean.ReadMessage(received);
        // Deleting as recipient removes the message from the local list at once. The reload below
        // confirms that the back end agrees.
        await aegean.DeleteMessage(received, asRecipient: true);
        Assert.DoesNotContain(received, aegean.AllIncomingMessages);
        await aegean.GetNewMessages();
        Assert.Equal(1, await aegean.GetUnreadMessages());
        Assert.DoesNotContain(aegean.AllIncomingMessages, m => m.Subject == "Price list");

        SignIn(3, "Maria Konstantinou");
        var hellenic = Mailbox(3);
        await hellenic.InitializeModel(isSupplier: true);
        // Party 2 reading the message does not mark it read for party 3.
        Assert.False(hellenic.AllIncomingMessages.Single(m => m.Subject == "Price list").IsRead);

        SignIn(1, "Anna Papadopoulou");
        await buyer.GetNewMessages();
        // The sender deletes it from the outbox only.
        await buyer.DeleteMessage(buyer.AllOutgoingMessages.Single(m => m.Subject == "Price list"), asRecipient: false);
        await buyer.GetNewMessages();
        Assert.DoesNotContain(buyer.AllOutgoingMessages, m => m.Subject == "Price list");
        SignIn(3, "Maria Konstantinou");
        await hellenic.GetNewMessages();
        // Party 3 still has it after the sender's delete.
        Assert.Contains(hellenic.AllIncomingMessages, m => m.Subject == "Price list");
    }

    [Fact]
    public void A_criterion_sorts_ascending_first_then_toggles_and_is_the_only_one_active_in_its_list()
    {
        // All services are null, because sorting only touches the model's own state.
        var model = new MessagesPageViewModel(null, null, null, null, 1, null);
        var messages = new List<MessageHeaderDto>
        {
            new() { CreatedBy = "beta", Subject = null, DateCreated = new DateTime(2026, 1, 2) },
            new() { CreatedBy = "Alpha", Subject = "zeta", DateCreated = new DateTime(2026, 1, 3) },
            new() { CreatedBy = "gamma", Subject = "Eta", DateCreated = new DateTime(2026, 1, 1) },
        };
        // sortOrderMatrix is indexed [criterion, display mode]. 0 means inactive, 1 ascending, 2
        // descending. Criterion 2 (date) starts at 2 in the incoming column.
        Assert.Equal(2, model.sortOrderMatrix[2, 0]);

        // The first sort on criterion 0 (sender) sets [0,0] to 1 and gives ascending names. The
        // date entry in the same column drops to 0, while the outgoing column keeps its 2.
        Assert.Equal(new[] { "Alpha", "beta", "gamma" }, model.SortMessages(0, MessageDisplayMode.Incoming, messages).Select(m => m.CreatedBy));
        Assert.Equal(new[] { 1, 0, 0 }, new[] { model.sortOrderMatrix[0, 0], model.sortOrderMatrix[1, 0], model.sortOrderMatrix[2, 0] });
        Assert.Equal(2, model.sortOrderMatrix[2, 1]);
        // Sorting on the same criterion again turns 1 into 2, so the names come out in reverse.
        Assert.Equal(new[] { "gamma", "beta", "Alpha" }, model.SortMessages(0, MessageDisplayMode.Incoming, messages).Select(m => m.CreatedBy));
        // Subject ascending puts the null subject first.
        Assert.Equal(new[] { null, "Eta", "zeta" }, model.SortMessages(1, MessageDisplayMode.Incoming, messages).Select(m => m.Subject));
        // The date sort in the outgoing column goes from its starting 2 to 1, giving oldest first:
        // Jan 1, Jan 2, Jan 3.
        Assert.Equal(new[] { "gamma", "beta", "Alpha" }, model.SortMessages(2, MessageDisplayMode.Outgoing, messages).Select(m => m.CreatedBy));
        Assert.Equal(1, model.sortOrderMatrix[2, 1]);
    }
}
