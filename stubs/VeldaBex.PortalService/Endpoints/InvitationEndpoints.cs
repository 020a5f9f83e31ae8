// Stand-in for the portal's own back-end server (which cannot be had): an invited company opens its
// invitation link, confirms what is known of it and registers with it, before anyone can sign in for it.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class InvitationEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        pub.MapGet("/invitations/{referenceCode}/organization", (Store store, string referenceCode) =>
            store.InvitedOrganization(referenceCode) is { } invited
                ? Results.Ok(new OrganizationDto
                {
                    Name = invited.Name,
                    TradingName = invited.TradingName,
                    RegistrationNumber = invited.RegistrationNumber,
                    Description = invited.Description,
                    VatCountry = invited.VatCountry,
                    Country = invited.Country,
                    Address = invited.Address,
                    Language = invited.Language,
                    Timezone = invited.Timezone,
                    Currency = invited.Currency,
                    Rfxs = invited.Rfxs,
                })
                : Results.NotFound());

        pub.MapGet("/invitations/{referenceCode}/registered", (Store store, string referenceCode) =>
            store.InvitedOrganization(referenceCode) is { } invited ? Results.Ok(invited.IsRegistered) : Results.NotFound());

        pub.MapGet("/invitations/{referenceCode}/admin", (Store store, string referenceCode) =>
            store.InvitedOrganization(referenceCode) is { } invited ? Results.Ok(invited.Admin) : Results.NotFound());

        pub.MapGet("/invitations/{referenceCode}/cpv", (Store store, string referenceCode, string languageCode) =>
            store.InvitedOrganization(referenceCode) is { } invited
                ? Results.Ok(invited.CpvCodes.Join(store.CpvCategories, code => code, c => c.Code, (code, c) => c.ToDto(languageCode)).ToList())
                : Results.NotFound());

        // An invitation registers one organisation, with the data as confirmed.
        pub.MapPost("/invitations/{referenceCode}/registration", (Store store, string referenceCode, OrganizationRegistrationDto registration) =>
        {
            var invited = store.InvitedOrganization(referenceCode);
            if (invited is null) return Results.NotFound();
            if (invited.IsRegistered || RegistrationEndpoints.Register(store, registration) is not { } created) return Results.Conflict();
            invited.IsRegistered = true;
            return Results.Ok(created);
        });
    }
}
