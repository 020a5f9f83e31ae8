// Stand-in for the portal's own back-end server (which cannot be had): a company's self-registration,
// with the lists it picks from and the AADE lookup of its VAT number (answered from the seed registry).
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class RegistrationEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        pub.MapGet("/vat-countries", (Store store) => store.VatCountries);
        pub.MapGet("/countries", (Store store) => store.Countries);
        pub.MapGet("/languages", (Store store) => store.Languages);
        pub.MapGet("/timezones", (Store store) => store.Timezones);
        pub.MapGet("/currencies", (Store store) => store.Currencies);
        pub.MapGet("/registration-number-types", (Store store) => store.RegistrationNumberTypes);

        pub.MapGet("/company-profiles", (Store store) => store.CompanyProfiles.Select(p => new CompanyProfileDto
        {
            ProfileCode = p.ProfileCode,
            CompanyProfileLocalizations = p.Titles.Select(t => new CompanyProfileLocalizationDto { LanguageCode = t.Key, CompanyProfileText = t.Value }).ToList(),
            QuestionnaireCodes = p.QuestionnaireCodes.ToList(),
        }).ToList());

        pub.MapGet("/aade/{afm}", (Store store, string afm) => new AadeVatInfoDto { info = store.AadeRegistry.GetValueOrDefault(afm) });

        pub.MapGet("/registration/vat-exists", (Store store, int vatCountryId, string vatNumber) => VatExists(store, vatCountryId, vatNumber));

        pub.MapPost("/registration/organizations", (Store store, OrganizationRegistrationDto registration) =>
            Register(store, registration) is { } created ? Results.Ok(created) : Results.Conflict());

        // Right after its registration, before anyone can sign in for it, an organisation is given its CPV codes and its profile once.
        pub.MapPut("/registration/organizations/{id:int}/cpv", (Store store, int id, List<string> cpvCodes) =>
        {
            if (!store.Registrations.Any(r => r.Organization.Id == id) || store.OrganizationCpvs.Any(c => c.OrganizationId == id)) return Results.Conflict();
            if (cpvCodes.Any(code => store.CpvCategories.All(c => c.Code != code))) return Results.BadRequest();
            store.OrganizationCpvs.AddRange(cpvCodes.Distinct().Select(code => new OrganizationCpv(id, code)));
            return Results.NoContent();
        });

        pub.MapPost("/registration/organizations/{id:int}/profile", (Store store, int id, AssignProfileToOrganizationDto assignProfile) =>
        {
            var organization = store.Organization(id);
            if (!store.Registrations.Any(r => r.Organization.Id == id) || organization.ProfileCode is not null) return Results.Conflict();
            if (store.CompanyProfiles.All(p => p.ProfileCode != assignProfile.ProfileCode)) return Results.BadRequest();
            organization.ProfileCode = assignProfile.ProfileCode;
            return Results.NoContent();
        });
    }

    /// <summary>Stores the organisation with its administrator, whose user name is the e-mail address; null when its VAT number or that user name is taken.</summary>
    internal static OrganizationCreationResponseDto? Register(Store store, OrganizationRegistrationDto registration)
    {
        var organization = registration.Organization;
        var admin = registration.Admin;
        if (VatExists(store, organization.VatCountry.Id, organization.RegistrationNumber)
            || store.Users.Any(u => string.Equals(u.UserName, admin.Email, StringComparison.OrdinalIgnoreCase)))
            return null;
        var stored = new Organization
        {
            Id = store.Organizations.Max(o => o.Id) + 1,
            Name = organization.Name,
            TradingName = organization.TradingName,
            RegistrationNumber = organization.RegistrationNumber,
            Description = organization.Description,
            VatCountry = organization.VatCountry,
            Country = organization.Country,
            Address = organization.Address,
            Language = organization.Language,
            Timezone = organization.Timezone,
            Currency = organization.Currency,
            Rfxs = organization.Rfxs,
            IsSupplier = true,
            CreatedAt = DateTime.UtcNow,
        };
        store.Organizations.Add(stored);
        store.Users.Add(new StoredUser
        {
            Id = store.Users.Max(u => u.Id) + 1,
            UserName = admin.Email,
            FirstName = admin.FirstName,
            LastName = admin.LastName,
            Email = admin.Email,
            OrganizationId = stored.Id,
            OrganizationName = stored.Name,
            IsSupplier = true,
            IsProfileAdmin = true,
            CreatedAt = DateTime.UtcNow,
        });
        registration.Organization = stored;
        store.Registrations.Add(registration);
        return new OrganizationCreationResponseDto { success = true, id = stored.Id, username = admin.Email };
    }

    private static bool VatExists(Store store, int vatCountryId, string vatNumber) =>
        store.Organizations.Any(o => o.VatCountry.Id == vatCountryId && o.RegistrationNumber == vatNumber);
}
