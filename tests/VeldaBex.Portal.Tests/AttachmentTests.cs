/*
 * Drives the attachment pages through bUnit against the in-memory Store that the test context
 * exposes. Each test signs in as user 1 (staff in these tests) or user 2 (a supplier) and renders
 * a page inside MainLayout. It then clicks through MudBlazor cards, menus and dialogs and checks
 * both the markup and the Store's lists. The helpers find cards and menu items by their visible
 * text. Each step is wrapped in WaitForAssertion so it retries until the asynchronously loaded
 * data has rendered. One test calls IAttachmentService directly to check the back end's refusals
 * without the UI.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Attachment;
using VeldaBex.Portal.Components.Attachments;
using VeldaBex.Portal.Components.Folders;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Pages;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService;
using VeldaBex.PortalService.Dtos;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class AttachmentTests : PortalTestContext
{
    /// <summary>
    /// Codes of two seeded categories; tests match them against AttachmentCategoryCode in the
    /// Store, so they keep working when a folder's title is edited.
    /// </summary>
    private static readonly Guid TaxClearance = Guid.Parse("5f0c7a10-0000-4000-8000-000000000001");
    private static readonly Guid InternalEvaluation = Guid.Parse("5f0c7a10-0000-4000-8000-000000000003");

    /// <summary>
    /// Registers an IConfiguration built from no sources, so anything resolving it from the test
    /// services gets one in which every key is missing.
    /// </summary>
    public AttachmentTests() => Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());

    /// <summary>
    /// Wraps the page as the layout's Body (sequence 0, no parameters), so menus and dialogs that
    /// MudBlazor renders through the layout's providers appear in the same markup the tests search.
    /// </summary>
    private IRenderedComponent<MainLayout> RenderPage<TPage>() where TPage : IComponent =>
        Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => { b.OpenComponent<TPage>(0); b.CloseComponent(); })));

    /// <summary>Clicks the grid card (folder or supplier) that shows the text.</summary>
    private static void Open(IRenderedComponent<MainLayout> layout, string text) =>
        layout.FindAll(".mud-grid-item").First(e => e.TextContent.Contains(text)).Click();

    /// <summary>
    /// Contains is a substring match, so "Insurance" finds the card titled "Insurance certificate";
    /// First throws while no card matches yet, which makes an enclosing WaitForAssertion retry.
    /// </summary>
    private static IRenderedComponent<FolderOpenComponent> Folder(IRenderedComponent<MainLayout> layout, string name) =>
        layout.FindComponents<FolderOpenComponent>().First(f => f.Markup.Contains(name));

    /// <summary>Opens a folder card's menu and picks one of its items.</summary>
    private static void FolderMenu(IRenderedComponent<MainLayout> layout, string folder, string item)
    {
        // The menu's list items render under the layout's popover provider, not inside the card,
        // so the next line searches the whole layout; each click is retried on its own until the
        // popover has opened.
        layout.WaitForAssertion(() => Folder(layout, folder).Find(".mud-menu button").Click());
        layout.WaitForAssertion(() => layout.FindAll(".mud-popover-provider .mud-list-item").First(i => i.TextContent.Contains(item)).Click());
    }

    [Fact]
    public void Staff_create_edit_and_delete_folders()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<AttachmentPage>();
        // The "Add new category" card opens the CustomerCategoryEditComponent dialog.
        layout.WaitForAssertion(() => Open(layout, "Add new category"));

        // Waits for the dialog's four text fields; the asserts below show that field 0 holds the
        // English title and field 2 the Greek one.
        layout.WaitForAssertion(() => Assert.Equal(4, layout.FindComponent<CustomerCategoryEditComponent>().FindComponents<MudTextField<string>>().Count));
        var dialog = layout.FindComponent<CustomerCategoryEditComponent>();
        layout.WaitForAssertion(() => dialog.FindComponents<MudTextField<string>>()[0].Find("input").Input("Insurance policy"));
        layout.WaitForAssertion(() => dialog.FindComponents<MudTextField<string>>()[2].Find("input").Input("Ασφαλιστήριο"));
        // The third switch is the one that the later NeedsExpiration assertion ties to requiring
        // an expiry date.
        layout.WaitForAssertion(() => dialog.FindComponents<MudSwitch<bool>>()[2].Find("input").Change(true));
        layout.WaitForAssertion(() => dialog.FindComponent<Components.Buttons.PrimaryButtonSave>().Find("button").Click());

        layout.WaitForAssertion(() => Assert.Contains("Insurance policy", Folder(layout, "Insurance policy").Markup));
        // Single fails if the save stored the category twice or not at all.
        var created = Store.AttachmentCategories.Single(c => c.Localizations.Any(l => l.Description == "Insurance policy"));
        Assert.True(created.NeedsExpiration);
        Assert.Equal("Ασφαλιστήριο", created.Localizations.Single(l => l.LanguageCode == "el").Description);

        FolderMenu(layout, "Insurance policy", "Edit category");
        // The first input is the English title; after the rename, the card is found by the
        // "Insurance" prefix and the category is looked up by its code, proving the same record
        // was updated rather than a new one added.
        layout.WaitForAssertion(() => layout.FindComponent<CustomerCategoryEditComponent>().FindAll("input").First().Input("Insurance certificate"));
        layout.WaitForAssertion(() => layout.FindComponent<CustomerCategoryEditComponent>().FindComponent<Components.Buttons.PrimaryButtonSave>().Find("button").Click());
        layout.WaitForAssertion(() =>
        {
            Assert.Contains("Insurance certificate", Folder(layout, "Insurance").Markup);
            Assert.Equal("Insurance certificate", Store.AttachmentCategories.Single(c => c.AttachmentCategoryCode == created.AttachmentCategoryCode)
                .Localizations.Single(l => l.LanguageCode == "en").Description);
        });

        FolderMenu(layout, "Internal evaluation", "Delete category");
        // Confirms the delete in DeletePopUpComponentVer2.
        layout.WaitForAssertion(() => layout.FindComponent<DeletePopUpComponentVer2>().FindComponent<Components.Buttons.PrimaryButton>().Find("button").Click());
        layout.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("Internal evaluation", layout.Markup);
            Assert.DoesNotContain(Store.AttachmentCategories, c => c.AttachmentCategoryCode == InternalEvaluation);
            // Deleting a folder must also remove the files filed under it.
            Assert.DoesNotContain(Store.CustomerAttachments, f => f.AttachmentCategoryCode == InternalEvaluation);
        });
    }

    [Fact]
    public void A_folder_card_handed_a_folder_without_an_English_title_no_longer_shows_the_previous_title()
    {
        var taxClearance = Store.AttachmentCategories.Single(c => c.AttachmentCategoryCode == TaxClearance);
        // Renders the card on its own, outside MainLayout, with the seeded tax clearance category
        // as its parameter.
        var card = RenderWithProviders(b => { b.OpenComponent<FolderOpenComponent>(0); b.AddComponentParameter(1, "CustomerCategoryViewModel", taxClearance); b.CloseComponent(); })
            .FindComponent<FolderOpenComponent>();
        card.WaitForAssertion(() => Assert.Contains("Tax clearance certificate", card.Markup));

        var greekOnly = new AttachmentCategoryDTO { AttachmentCategoryCode = Guid.NewGuid(), Localizations = new() { new() { LanguageCode = "el", Description = "Ασφαλιστήριο" } } };
        // Re-renders the same card instance with a category that has only a Greek title; the card
        // must show its "Files" text and drop the English title it showed first.
        card.Render(p => p.Add(c => c.CustomerCategoryViewModel, greekOnly));
        card.WaitForAssertion(() => { Assert.Contains("Files", card.Markup); Assert.DoesNotContain("Tax clearance certificate", card.Markup); });
    }

    [Fact]
    public void Staff_open_a_folder_then_a_supplier_and_download_the_same_bytes()
    {
        byte[] downloaded = null;
        // The lambda is bUnit's invocation matcher: it copies the stream passed as the call's
        // second argument and returns true, so every call matches.
        JSInterop.SetupVoid("downloadFileFromStream", call =>
        {
            using var copy = new MemoryStream();
            ((DotNetStreamReference)call.Arguments[1]).Stream.CopyTo(copy);
            // ??= keeps the first download, so a later call cannot overwrite what is compared
            // below.
            downloaded ??= copy.ToArray();
            return true;
        }).SetVoidResult();
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<AttachmentPage>();

        layout.WaitForAssertion(() => Open(layout, "Tax clearance certificate"));
        // The folder shows exactly these two suppliers' cards, in this order.
        layout.WaitForAssertion(() => Assert.Equal(new[] { "Aegean Supplies", "Hellenic Tech Parts Ltd" },
            layout.FindComponents<AttachmentCardForSuppliers>().Select(c => c.Instance.SelectedCategoryDto.TradingName)));
        layout.WaitForAssertion(() => Open(layout, "Hellenic Tech Parts Ltd"));
        layout.WaitForAssertion(() => Assert.Contains("tax-clearance-hellenic-tech.pdf", layout.FindComponent<Attachments>().Markup));
        // Clicks the first button in the file list, the download of the one file shown.
        layout.WaitForAssertion(() => layout.FindComponent<Attachments>().Find("button").Click());

        // Assert.Equal on byte arrays compares element by element, so the bytes sent to JavaScript
        // must equal those stored for attachment 101.
        layout.WaitForAssertion(() => Assert.Equal(Store.CustomerAttachments.Single(f => f.Id == 101).Content, downloaded));
    }

    [Fact]
    public void Suppliers_upload_files_with_the_expiry_date_the_folder_needs()
    {
        SignIn(2, "Nikos Georgiou");
        var layout = RenderPage<AttachmentPage>();
        // The supplier's count covers only its own file, and the staff-only folder is hidden from
        // it.
        layout.WaitForAssertion(() => Assert.Contains("1 Files", Folder(layout, "Tax clearance certificate").Markup));
        Assert.DoesNotContain("Internal evaluation", layout.Markup);

        FolderMenu(layout, "Tax clearance certificate", "Upload file");
        layout.WaitForAssertion(() => layout.FindComponent<CustomerAttachmentUploadComponent>());
        var upload = layout.FindComponent<CustomerAttachmentUploadComponent>();
        // Two separate uploads; the component keeps both, as the stored a.txt and b.txt below
        // show.
        upload.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("first", "a.txt"));
        upload.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("second", "b.txt"));
        layout.WaitForAssertion(() => Assert.Contains("b.txt", upload.Markup));
        layout.WaitForAssertion(() => upload.FindComponent<Components.Buttons.PrimaryButtonSave>().Find("button").Click());
        layout.WaitForAssertion(() =>
        {
            // Saving without an expiry date in a folder that needs one shows the warning and
            // stores nothing: the supplier still has only its seeded file.
            Assert.Contains("Please add an expiration date.", layout.Markup);
            Assert.Single(Store.CustomerAttachments, f => f.OrganizationId == 2 && f.AttachmentCategoryCode == TaxClearance);
        });

        // Sets the date on the component's view model directly instead of through a date picker.
        upload.Instance.CustomerCategoryViewModel.FileExpirationDate = DateTime.Today.AddMonths(6);
        layout.WaitForAssertion(() => upload.FindComponent<Components.Buttons.PrimaryButtonSave>().Find("button").Click());

        layout.WaitForAssertion(() =>
        {
            // 3 Files is the seeded file plus the two uploads.
            Assert.Contains("3 Files", Folder(layout, "Tax clearance certificate").Markup);
            // Leaves out the seeded file, so only the two uploads remain, in upload order.
            var stored = Store.CustomerAttachments.Where(f => f.OrganizationId == 2 && f.AttachmentCategoryCode == TaxClearance && f.FileName != "tax-clearance-aegean.pdf").ToList();
            Assert.Equal(new[] { "a.txt", "b.txt" }, stored.Select(f => f.FileName));
            Assert.All(stored, f => Assert.Equal(DateTime.Today.AddMonths(6), f.ExpirationDate));
            // stored[1] is b.txt, so each file kept its own content.
            Assert.Equal("second", System.Text.Encoding.UTF8.GetString(stored[1].Content));
        });
    }

    [Fact]
    public async Task The_back_end_refuses_a_missing_expiry_and_keeps_suppliers_to_their_own()
    {
        SignIn(2, "Nikos Georgiou");
        var attachments = Services.GetRequiredService<IAttachmentService>();

        // A null expiry date is refused.
        Assert.False(await attachments.UploadCustomerAttachmentAsync(TaxClearance, 2, "a.txt", "text/plain", new MemoryStream(new byte[] { 1 }), null));
        // Signed in as organisation 2, uploading for organisation 3 is refused.
        Assert.False(await attachments.UploadCustomerAttachmentAsync(TaxClearance, 3, "a.txt", "text/plain", new MemoryStream(new byte[] { 1 }), DateTime.Today));
        // Attachment 101 is shown to staff under the other supplier, so it downloads as null for
        // this supplier.
        Assert.Null(await attachments.DownloadFile(101));
        Assert.DoesNotContain(await attachments.GetAttachmentCategoriesAsync(), c => c.AttachmentCategoryCode == InternalEvaluation);
        // The category lists only the caller's own organisation.
        Assert.Equal(new[] { 2 }, (await attachments.GetCategoryOrganizationsAsync(TaxClearance)).Select(o => o.PartyId));
    }

    private static void SetDates(IRenderedComponent<MainLayout> layout, DateTime from, DateTime to)
    {
        // Picker 0 is the start of the range and picker 1 the end; their DateChanged callbacks are
        // invoked on the renderer's dispatcher, the way a user's pick would be, before search is
        // clicked.
        var pickers = layout.FindComponents<MudDatePicker>();
        layout.InvokeAsync(() => pickers[0].Instance.DateChanged.InvokeAsync(from));
        layout.InvokeAsync(() => pickers[1].Instance.DateChanged.InvokeAsync(to));
        layout.WaitForAssertion(() => layout.FindComponent<Components.Buttons.PrimaryButtonSearch>().Find("button").Click());
    }

    [Fact]
    public void Expiring_documents_are_found_in_the_range_and_grouped_per_supplier()
    {
        // Gives organisation 3 a second file expiring within 25 days, so the 30-day range below
        // finds two of its files.
        Store.AddAttachment(new CustomerAttachment { FileName = "second.pdf", OrganizationId = 3, AttachmentCategoryCode = TaxClearance, ExpirationDate = DateTime.UtcNow.Date.AddDays(25) });
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<ExpirationAttachment>();
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindComponents<MudDatePicker>().Count));

        SetDates(layout, DateTime.Today, DateTime.Today.AddDays(30));
        layout.WaitForAssertion(() =>
        {
            // One panel per supplier; its chip counts that supplier's two expiring files.
            Assert.Contains("Hellenic Tech Parts Ltd", Assert.Single(layout.FindComponents<MudExpansionPanel>()).Markup);
            Assert.Equal("2", layout.FindComponent<MudChip<string>>().Find(".mud-chip-content").TextContent.Trim());
        });

        SetDates(layout, DateTime.Today.AddDays(31), DateTime.Today.AddDays(60));
        // Days 31 to 60 catch only the other supplier's seeded file.
        layout.WaitForAssertion(() => Assert.Contains("Aegean Supplies", Assert.Single(layout.FindComponents<MudExpansionPanel>()).Markup));
    }

    [Fact]
    public void Notifying_a_supplier_emails_its_contacts_the_expiring_documents()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<ExpirationAttachment>();
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindComponents<MudDatePicker>().Count));
        SetDates(layout, DateTime.Today, DateTime.Today.AddDays(30));
        layout.WaitForAssertion(() => layout.FindComponent<Components.Buttons.PrimaryButtonSend>().Find("button").Click());

        // The confirmation popup shows the contact address before anything is sent.
        layout.WaitForAssertion(() => Assert.Contains("info@hellenictech.example", layout.FindComponent<WarningPopUpComponentNotifySupplier>().Markup));
        layout.WaitForAssertion(() => layout.FindComponent<WarningPopUpComponentNotifySupplier>().FindComponent<Components.Buttons.PrimaryButton>().Find("button").Click());

        layout.WaitForAssertion(() =>
        {
            Assert.Contains("The supplier was notified successfully.", layout.Markup);
            // Exactly one e-mail is sent; it goes to that address and names the expiring file.
            var email = Assert.Single(Store.SentEmails);
            Assert.Equal("info@hellenictech.example", email.To);
            Assert.Contains("tax-clearance-hellenic-tech.pdf", email.Body);
        });
    }

    [Fact]
    public void Suppliers_see_only_their_own_expiring_documents()
    {
        SignIn(2, "Nikos Georgiou");
        var layout = RenderPage<ExpirationAttachment>();
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindComponents<MudDatePicker>().Count));

        // The 0–60 day range covers both seeded files, yet the supplier sees only its own file,
        // listed without the per-supplier panels.
        SetDates(layout, DateTime.Today, DateTime.Today.AddDays(60));

        layout.WaitForAssertion(() =>
        {
            Assert.Contains("tax-clearance-aegean.pdf", layout.Markup);
            Assert.DoesNotContain("tax-clearance-hellenic-tech.pdf", layout.Markup);
            Assert.Empty(layout.FindComponents<MudExpansionPanel>());
        });
    }
}
