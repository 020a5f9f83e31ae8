namespace VeldaBex.PortalService.Dtos;

/// <summary>A registered supplier's new status with its reason; the dates only for Approved.</summary>
public class RegistryStatusUpdateDto
{
    public string Status { get; set; } = string.Empty;
    public string Reason { get; set; } = string.Empty;
    public DateTime? RegistrationStarted { get; set; }
    public DateTime? RegistrationDueDate { get; set; }
}
