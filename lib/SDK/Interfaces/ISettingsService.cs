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
    /// <summary>Every announcement and text of the customer, for the staff.</summary>
    Task<List<InfoNewAdminDto>> GetInfoNewsAsync();
    /// <summary>Saves an existing announcement or text with all its localizations; false when it failed.</summary>
    Task<bool> UpdateInfoNew(InfoNewAdminDto infoNew, CancellationToken cancellationToken = default);
    /// <summary>Creates an announcement or text; its new Id, or 0 when it failed. A new anchored one replaces the anchored one before it.</summary>
    Task<int> CreateInfoNew(InfoNewAdminDto infoNew);
    /// <summary>False when it was not deleted.</summary>
    Task<bool> DeleteInfoNew(int id);
    /// <summary>The countries whose VAT numbers the portal accepts.</summary>
    Task<List<VatCountryDto>> GetVatCountriesAsync();
    Task<List<CountryDto>> GetCountriesAsync();
    Task<List<LanguageDto>> GetLanguagesAsync();
    Task<List<TimezoneDto>> GetTimezonesAsync();
    Task<List<CurrencyDto>> GetCurrenciesAsync();
    /// <summary>The groups the CPV categories are filed under.</summary>
    Task<List<CpvCategoryGroupDto>> GetAllCpvGategoriesGroupsAsync();
}
