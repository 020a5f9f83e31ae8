// Stand-in for the portal's own back-end server (which cannot be had): a user's registration as a member
// of an organisation already registered, found by its VAT number.
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class UserRegistrationEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        // Only what a stranger needs to tell the organisations under one VAT number apart.
        pub.MapGet("/registration/organizations", (Store store, int vatCountryId, string vatNumber) =>
            store.Organizations.Where(o => o.IsSupplier && o.VatCountry.Id == vatCountryId && o.RegistrationNumber == vatNumber)
                .OrderBy(o => o.Name)
                .Select(o => new OrganizationDto { Id = o.Id, Name = o.Name, TradingName = o.TradingName, RegistrationNumber = o.RegistrationNumber, VatCountry = o.VatCountry })
                .ToList());

        // The user name is the e-mail address, which no other user may have; the user waits, without a role, until the organisation's administrator activates it.
        pub.MapPost("/registration/users", (Store store, MiniViewUserDto user) =>
        {
            var organization = store.Organization(user.OrganizationId);
            if (organization is null || !organization.IsSupplier) return Results.NotFound();
            if (store.Users.Any(u => string.Equals(u.UserName, user.Email, StringComparison.OrdinalIgnoreCase) || string.Equals(u.Email, user.Email, StringComparison.OrdinalIgnoreCase)))
                return Results.Conflict();
            var stored = new StoredUser
            {
                Id = store.Users.Max(u => u.Id) + 1,
                UserName = user.Email,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                JobTitle = user.JobTitle,
                Address = new AddressDto { Phone1 = user.Address.Phone1 },
                OrganizationId = organization.Id,
                OrganizationName = organization.Name,
                IsSupplier = true,
                Status = "Pending",
                CreatedAt = DateTime.UtcNow,
            };
            store.Users.Add(stored);
            store.SendEmail(stored.Email, "Your registration on the supplier portal",
                $"Dear {stored.FirstName} {stored.LastName},\n\nYour registration as a user of {organization.Name} has been received (user name: {stored.UserName}).\n" +
                "You can sign in once the company account administrator activates your account.\n");
            return Results.Ok(store.MiniView(stored));
        });
    }
}
