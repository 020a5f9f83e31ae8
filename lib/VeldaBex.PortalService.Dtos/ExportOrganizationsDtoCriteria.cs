namespace VeldaBex.PortalService.Dtos;

/// <summary>The organisations to export to xlsx.</summary>
public class ExportOrganizationsDtoCriteria
{
    public List<int> Organizations { get; set; } = new();
}
