/*
 * Fetches VAT information for an AFM from a public route, escaping it into the path and returning
 * an empty AadeVatInfoDto instead of null.
 */
using SDK.Interfaces.Aade;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Aade;

public class AadeService : IAadeService
{
    private readonly HttpClient _http;

    public AadeService(HttpClient http) => _http = http;

    public async Task<AadeVatInfoDto> GetCompanyByAfmAsync(string afm)
        => await _http.GetOrDefaultAsync<AadeVatInfoDto>($"public/aade/{Uri.EscapeDataString(afm)}") ?? new();
}
