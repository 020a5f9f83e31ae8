/*
 * Returns the applications the billing API lists for the current user, or an empty list when the
 * GET yields nothing.
 */
using Billing.API.DTOs.Models;
using SDK.Interfaces.Billing;
using SDK.Utils;

namespace SDK.Clients.Billing;

public class BillingService : IBillingService
{
    private readonly HttpClient _http;

    public BillingService(HttpClient http) => _http = http;

    public async Task<List<ApplicationDto>> GetUserApplicationsAsync()
        => await _http.GetOrDefaultAsync<List<ApplicationDto>>("api/billing/applications") ?? new();
}
