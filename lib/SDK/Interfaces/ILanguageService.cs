using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Language;

public interface ILanguageService
{
    /// <summary>The languages of the tenant, once GetCustomerLanguages has loaded them.</summary>
    List<LanguageDto> CustomerLanguages { get; }
    Task GetCustomerLanguages();
}
