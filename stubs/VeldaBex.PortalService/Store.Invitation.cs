// Stand-in for the portal's own back-end server (which cannot be had): the companies the staff invited,
// each found by the reference code of its invitation link /invitation/{ReferenceCode}.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<InvitedOrganization> InvitedOrganizations { get; } = new();

    private void LoadInvitations(Seed seed) => InvitedOrganizations.AddRange(seed.InvitedOrganizations);

    public InvitedOrganization InvitedOrganization(string referenceCode)
        => InvitedOrganizations.FirstOrDefault(o => string.Equals(o.ReferenceCode, referenceCode, StringComparison.OrdinalIgnoreCase));
}

public partial class Seed
{
    public List<InvitedOrganization> InvitedOrganizations { get; set; } = new();
}

/// <summary>
/// A company the staff invited, with what is known of it for its own confirmation: its data, its administrator
/// and its CPV codes. Accepting the invitation registers it as a new organisation; IsRegistered is then true.
/// </summary>
public class InvitedOrganization : Organization
{
    public string ReferenceCode { get; set; }
    public bool IsRegistered { get; set; }
    public InvitationAdminDto Admin { get; set; } = new();
    public List<string> CpvCodes { get; set; } = new();
}
