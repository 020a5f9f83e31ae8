using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Aade;

public interface IAadeService
{
    /// <summary>The company that AADE (the Greek tax authority) knows under a VAT number (AFM); info is null when it knows none.</summary>
    Task<AadeVatInfoDto> GetCompanyByAfmAsync(string afm);
}
