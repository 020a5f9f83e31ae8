namespace VeldaBex.PortalService.Dtos;

/// <summary>A supplier registered in a registry, with its status (an AnswerApprovalStatusType name) and dates.</summary>
public class RegisteredSupplierDto
{
    public int OrganizationId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string RegistrationNumber { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string Reason { get; set; } = string.Empty;
    public DateTime? RegistrationStarted { get; set; }
    public DateTime? RegistrationDueDate { get; set; }
}
