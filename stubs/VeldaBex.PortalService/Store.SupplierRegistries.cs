// Stand-in for the portal's own back-end server (which cannot be had): the supplier registries
// (qualification systems), the suppliers registered in them, the files of the qualification-system
// text, and the open tenders.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<SupplierRegistryDto> SupplierRegistries { get; } = new();
    public List<RegistryEntry> RegistryEntries { get; } = new();
    public List<TenderDto> Tenders { get; } = new();

    private void LoadSupplierRegistries(Seed seed)
    {
        SupplierRegistries.AddRange(seed.SupplierRegistries);
        var today = DateTime.UtcNow.Date;
        foreach (var tender in seed.Tenders)
        {
            tender.Tender.CompetitionSubmissionDate = today.AddDays(-tender.PublishedDaysAgo);
            tender.Tender.CompetitionClosureDate = today.AddDays(tender.ClosesInDays);
            Tenders.Add(tender.Tender);
        }
    }
}

/// <summary>A supplier's registration in a registry.</summary>
public class RegistryEntry : RegisteredSupplierDto
{
    public Guid SupplierRegistryCode { get; set; }
}

/// <summary>A file attached to the qualification-system text; suppliers may download it.</summary>
public record PrePageAttachment : Attachment
{
    public int InfoId { get; set; }
    public DateTime DateCreated { get; set; }
}

/// <summary>Seed-only: a tender whose dates are relative to the start (days ago it was published, days until it closes).</summary>
public record DatedTender(int PublishedDaysAgo, int ClosesInDays, TenderDto Tender);

public partial class Seed
{
    public List<SupplierRegistryDto> SupplierRegistries { get; set; } = new();
    public List<DatedTender> Tenders { get; set; } = new();
}
