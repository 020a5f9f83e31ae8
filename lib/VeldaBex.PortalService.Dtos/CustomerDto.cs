namespace VeldaBex.PortalService.Dtos;

/// <summary>The buyer (tenant) that runs the portal.</summary>
public class CustomerDto
{
    public int Id { get; set; }
    public string Tenant { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public List<string> Modules { get; set; } = new();
}
