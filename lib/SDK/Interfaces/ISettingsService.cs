using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Settings;

public interface ISettingsService
{
    /// <summary>The announcement anchored to the landing page; null when there is none.</summary>
    Task<InfoNewAdminDto?> GetAncoredTitleText(CancellationToken cancellationToken);
    /// <summary>The public announcements of a section.</summary>
    Task<List<InfoNewAdminDto>> GetInfoPublicNewsAsync(CancellationToken cancellationToken, int section = 0);
    /// <summary>Terms and policy texts of a section, or of every section when none is given.</summary>
    Task<List<InfoNewAdminDto>> GetTermsAndConditionsAsync(CancellationToken cancellationToken = default, int? section = null);
    /// <summary>Keeps a consent of the signed-in user.</summary>
    Task SaveConsent(string consentCode, bool value);
    /// <summary>The lookup lists of an organisation's data.</summary>
    Task<List<LanguageDto>> GetLanguagesAsync();
    Task<List<CurrencyDto>> GetCurrenciesAsync();
    Task<List<CountryDto>> GetCountriesAsync();
    Task<List<TimezoneDto>> GetTimezonesAsync();
    Task<List<VatCountryDto>> GetVatCountriesAsync();
}
