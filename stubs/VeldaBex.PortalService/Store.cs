// Stand-in for the portal's own back-end server (which cannot be had): its data, kept in memory
// while it runs, filled at start from seed.json.
using System.Text.Json;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<CustomerDto> Customers { get; } = new();
    public List<CustomerTheme> Themes { get; } = new();
    public List<Attachment> Attachments { get; } = new();
    public List<LanguageDto> Languages { get; } = new();
    public List<InfoNewAdminDto> InfoNews { get; } = new();
    public List<StoredUser> Users { get; } = new();
    public List<Organization> Organizations { get; } = new();
    public List<Message> Messages { get; } = new();
    public List<StoredApplication> Applications { get; } = new();
    public List<Questionnaire> Questionnaires { get; } = new();
    public List<CompanyProfile> CompanyProfiles { get; } = new();
    public List<QuestionnaireReply> Replies { get; } = new();

    public Store() : this(Path.Combine(AppContext.BaseDirectory, "seed.json")) { }

    public Store(string seedPath)
    {
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
        var now = DateTime.UtcNow;
        Customers.AddRange(seed.Customers);
        Themes.AddRange(seed.Themes);
        Attachments.AddRange(seed.Attachments);
        Languages.AddRange(seed.Languages);
        foreach (var dated in seed.InfoNews)
        {
            var item = dated.InfoNew;
            item.CreatedAt = now.AddDays(-dated.DaysAgo);
            foreach (var l in item.Localizations)
            {
                l.CreatedAt = item.CreatedAt;
                l.Language = Language(l.Language.Code);
            }
            InfoNews.Add(item);
        }
        foreach (var user in seed.Users) user.CreatedAt = now.AddDays(-user.DaysAgo);
        Users.AddRange(seed.Users);
        foreach (var organization in seed.Organizations) organization.CreatedAt = now.AddDays(-organization.DaysAgo);
        Organizations.AddRange(seed.Organizations);
        foreach (var message in seed.Messages) message.DateCreated = now.AddDays(-message.DaysAgo);
        Messages.AddRange(seed.Messages);
        Applications.AddRange(seed.Applications);
        Questionnaires.AddRange(seed.Questionnaires);
        CompanyProfiles.AddRange(seed.CompanyProfiles);
        Replies.AddRange(seed.Replies);
        LoadCompanies(seed);
        LoadUserManagement(seed);
        LoadSettings(seed);
        LoadAttachments(seed);
        LoadRegistration(seed);
        LoadInvitations(seed);
        LoadCategories(seed);
        LoadQuestionnaires(seed);
        LoadSupplierRegistries(seed);
    }

    public CustomerDto Customer(string tenant) => Customers.FirstOrDefault(c => string.Equals(c.Tenant, tenant, StringComparison.OrdinalIgnoreCase));

    public LanguageDto Language(string code) => Languages.First(l => l.Code == code);

    public StoredUser User(int id) => Users.FirstOrDefault(u => u.Id == id);

    public Organization Organization(int id) => Organizations.FirstOrDefault(o => o.Id == id);
}

/// <summary>The shape of seed.json: one property per section.</summary>
public partial class Seed
{
    public List<CustomerDto> Customers { get; set; } = new();
    public List<CustomerTheme> Themes { get; set; } = new();
    public List<Attachment> Attachments { get; set; } = new();
    public List<LanguageDto> Languages { get; set; } = new();
    /// <summary>Announcements and texts; CreatedAt is set at load to DaysAgo days before start, and each localization's Language is looked up by its Code.</summary>
    public List<DatedInfoNew> InfoNews { get; set; } = new();
    public List<StoredUser> Users { get; set; } = new();
    public List<Organization> Organizations { get; set; } = new();
    public List<Message> Messages { get; set; } = new();
    public List<StoredApplication> Applications { get; set; } = new();
    public List<Questionnaire> Questionnaires { get; set; } = new();
    public List<CompanyProfile> CompanyProfiles { get; set; } = new();
    public List<QuestionnaireReply> Replies { get; set; } = new();
}

/// <summary>A user with what only the back-end keeps: when it registered and whether it is active.</summary>
public partial class StoredUser : UserDto
{
    public int DaysAgo { get; set; }
    public DateTime CreatedAt { get; set; }
    /// <summary>"Active", "Inactive", or "Pending" until an administrator activates the user.</summary>
    public string Status { get; set; } = "Active";
}

/// <summary>An organisation (the buyer itself or a supplier) with what only the back-end keeps.</summary>
public partial class Organization : OrganizationDto
{
    public bool IsSupplier { get; set; }
    public string ProfileCode { get; set; }
    public int DaysAgo { get; set; }
    public DateTime CreatedAt { get; set; }
}

/// <summary>A message between organisations, with the organisations that have read it.</summary>
public partial class Message
{
    public Guid MessageCode { get; set; }
    public int SenderPartyId { get; set; }
    public List<int> RecipientsIds { get; set; } = new();
    public string Subject { get; set; }
    public string MessageBody { get; set; }
    public int DaysAgo { get; set; }
    public DateTime DateCreated { get; set; }
    public List<int> ReadByPartyIds { get; set; } = new();
}

/// <summary>An application of the billing service, and the organisations that have paid for it (none in the seed).</summary>
public class StoredApplication
{
    public Billing.API.DTOs.Models.ApplicationDto Application { get; set; }
    public List<int> PaidByOrganizationIds { get; set; } = new();
}

/// <summary>A questionnaire, with its title per language and the questionnaire to answer first.</summary>
public partial class Questionnaire
{
    public Guid QuestionnaireCode { get; set; }
    public Dictionary<string, string> Titles { get; set; } = new();
    public Guid? PrerequisiteQuestionnaireCode { get; set; }
}

/// <summary>A company profile (legal entity type) and the questionnaires it requires.</summary>
public partial class CompanyProfile
{
    public string ProfileCode { get; set; }
    public Dictionary<string, string> Titles { get; set; } = new();
    public List<Guid> QuestionnaireCodes { get; set; } = new();
}

/// <summary>An organisation's submitted answer to a questionnaire.</summary>
public partial class QuestionnaireReply
{
    public Guid QuestionnaireCode { get; set; }
    public int OrganizationId { get; set; }
    /// <summary>"Submitted", "Approved" or "Rejected".</summary>
    public string Status { get; set; }
    public string LanguageCode { get; set; }
    public List<string> RejectedQuestions { get; set; } = new();
}

/// <summary>A customer's theme (the DTO carries no customer).</summary>
public record CustomerTheme(int CustomerId, CustomersThemeDto Theme);

/// <summary>A stored file; Content is base64 in seed.json.</summary>
public record Attachment
{
    public int Id { get; set; }
    public string FileName { get; set; }
    public string ContentType { get; set; }
    public byte[] Content { get; set; }
    public bool IsPublic { get; set; }
}

/// <summary>Seed-only: an announcement whose date is relative to the start.</summary>
public record DatedInfoNew(int DaysAgo, InfoNewAdminDto InfoNew);
