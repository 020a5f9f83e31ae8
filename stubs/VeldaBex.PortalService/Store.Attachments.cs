// Stand-in for the portal's own back-end server (which cannot be had): the document folders, the
// suppliers' files in them, and the e-mails it has sent.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<AttachmentCategoryDTO> AttachmentCategories { get; } = new();
    /// <summary>Every e-mail sent, in order.</summary>
    public List<SentEmail> SentEmails { get; } = new();

    /// <summary>Sends an e-mail: it is kept in SentEmails and written to the console.</summary>
    public void SendEmail(string to, string subject, string body)
    {
        var email = new SentEmail(to, subject, body, DateTime.UtcNow);
        SentEmails.Add(email);
        Console.WriteLine($"E-mail to {email.To}: {email.Subject}\n{email.Body}");
    }

    /// <summary>The supplier files; they share the Attachments list (and its ids) with the public images.</summary>
    public IEnumerable<CustomerAttachment> CustomerAttachments => Attachments.OfType<CustomerAttachment>();

    private void LoadAttachments(Seed seed)
    {
        AttachmentCategories.AddRange(seed.AttachmentCategories);
        var today = DateTime.UtcNow.Date;
        foreach (var file in seed.CustomerAttachments)
        {
            file.DateCreated = today.AddDays(-file.DaysAgo);
            file.ExpirationDate = file.ExpiresInDays is null ? null : today.AddDays(file.ExpiresInDays.Value);
            Attachments.Add(file);
        }
    }

    /// <summary>Adds a file under the next free attachment id.</summary>
    public CustomerAttachment AddAttachment(CustomerAttachment file)
    {
        lock (Attachments)
        {
            file.Id = Attachments.Count == 0 ? 1 : Attachments.Max(a => a.Id) + 1;
            Attachments.Add(file);
        }
        return file;
    }

    /// <summary>The name a supplier is listed under: its trading name, else its name.</summary>
    public string TradingName(int organizationId) => Organization(organizationId) is { } o
        ? (string.IsNullOrEmpty(o.TradingName) ? o.Name : o.TradingName) : string.Empty;
}

public partial class Seed
{
    public List<AttachmentCategoryDTO> AttachmentCategories { get; set; } = new();
    /// <summary>Supplier files; DateCreated and ExpirationDate are set at load, DaysAgo and ExpiresInDays days from the start.</summary>
    public List<CustomerAttachment> CustomerAttachments { get; set; } = new();
}

/// <summary>A file an organisation keeps in a document folder, with its expiry date when it has one.</summary>
public record CustomerAttachment : Attachment
{
    public int OrganizationId { get; set; }
    public Guid AttachmentCategoryCode { get; set; }
    public DateTime DateCreated { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public int DaysAgo { get; set; }
    public int? ExpiresInDays { get; set; }
}

/// <summary>An e-mail the back-end has sent.</summary>
public record SentEmail(string To, string Subject, string Body, DateTime SentAt);
