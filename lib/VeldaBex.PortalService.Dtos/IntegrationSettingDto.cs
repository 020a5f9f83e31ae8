namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// Ties an integrated service and an action event to ActionUrl, and Enabled switches it on or off.
/// </summary>
public class IntegrationSettingDto
{
    public int Id { get; set; }
    public IntegratedServiceDto IntegratedService { get; set; } = new();
    public ActionEventDto ActionEvent { get; set; } = new();
    public string ActionUrl { get; set; } = string.Empty;
    public bool Enabled { get; set; }
}
