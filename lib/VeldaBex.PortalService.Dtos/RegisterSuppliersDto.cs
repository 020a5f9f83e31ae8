namespace VeldaBex.PortalService.Dtos;

/// <summary>Registers organisations in a registry from a start to a due date.</summary>
public class RegisterSuppliersDto
{
    public List<int> OrganizationIds { get; set; } = new();
    public DateTime RegistrationStarted { get; set; }
    public DateTime RegistrationDueDate { get; set; }
}
