// Stand-in for the portal's own back-end server (which cannot be had): the lists a company registers
// with, the AADE registry its VAT number is looked up in, the CPV catalogue and the organisations' CPV codes.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService;

public partial class Store
{
    public List<VatCountryDto> VatCountries { get; } = new();
    public List<CountryDto> Countries { get; } = new();
    public List<CurrencyDto> Currencies { get; } = new();
    public List<TimezoneDto> Timezones { get; } = new();
    public List<RegistrationNumberTypeDto> RegistrationNumberTypes { get; } = new();
    /// <summary>AADE (the Greek tax authority): VAT number (AFM) to the company data it answers with.</summary>
    public Dictionary<string, Dictionary<string, string>> AadeRegistry { get; } = new();
    public List<CpvCategory> CpvCategories { get; } = new();
    public List<OrganizationCpv> OrganizationCpvs { get; } = new();
    /// <summary>What each organisation that registered itself registered with.</summary>
    public List<OrganizationRegistrationDto> Registrations { get; } = new();

    private void LoadRegistration(Seed seed)
    {
        VatCountries.AddRange(seed.VatCountries);
        Countries.AddRange(seed.Countries);
        Currencies.AddRange(seed.Currencies);
        Timezones.AddRange(seed.Timezones);
        RegistrationNumberTypes.AddRange(seed.RegistrationNumberTypes);
        foreach (var (afm, info) in seed.AadeRegistry) AadeRegistry[afm] = info;
        CpvCategories.AddRange(seed.CpvCategories);
        OrganizationCpvs.AddRange(seed.OrganizationCpvs);
    }
}

public partial class Seed
{
    public List<VatCountryDto> VatCountries { get; set; } = new();
    public List<CountryDto> Countries { get; set; } = new();
    public List<CurrencyDto> Currencies { get; set; } = new();
    public List<TimezoneDto> Timezones { get; set; } = new();
    public List<RegistrationNumberTypeDto> RegistrationNumberTypes { get; set; } = new();
    public Dictionary<string, Dictionary<string, string>> AadeRegistry { get; set; } = new();
    public List<CpvCategory> CpvCategories { get; set; } = new();
    public List<OrganizationCpv> OrganizationCpvs { get; set; } = new();
}

/// <summary>A CPV code with its description per language; a division (main category) ends in 000000 and has an icon.</summary>
public class CpvCategory
{
    public string Code { get; set; }
    public Dictionary<string, string> Titles { get; set; } = new();
    /// <summary>Name of a MudBlazor filled Material icon.</summary>
    public string Icon { get; set; } = string.Empty;

    public bool IsDivision => Code.Substring(2, 6) == "000000";
    public string Division => Code[..2];

    public CustomerCPVCategoryDto ToDto(string languageCode) => new()
    {
        CpvCode = Code,
        CategoryCpvcode = Code,
        IconUrl = Icon,
        CpvLocalizations = new() { new CpvLocalizationDto { Description = Titles.GetValueOrDefault(languageCode) ?? Titles.Values.First() } },
    };
}

/// <summary>A CPV code an organisation works in.</summary>
public record OrganizationCpv(int OrganizationId, string CpvCode);
