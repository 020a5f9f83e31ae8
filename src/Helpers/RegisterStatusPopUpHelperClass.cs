namespace VeldaBex.Portal.Helpers;

/// <summary>What the registry status dialog returns: the reason, and the dates when approving.</summary>
public class RegisterStatusPopUpHelperClass
{
    public string ReasonText { get; set; } = string.Empty;
    public DateTime? RegistrationStarted { get; set; }
    public DateTime? RegistrationDueDate { get; set; }
}
