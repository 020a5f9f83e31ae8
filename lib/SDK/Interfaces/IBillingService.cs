using Billing.API.DTOs.Models;

namespace SDK.Interfaces.Billing;

public interface IBillingService
{
    /// <summary>The applications the signed-in user's organisation has paid for.</summary>
    Task<List<ApplicationDto>> GetUserApplicationsAsync();
}
