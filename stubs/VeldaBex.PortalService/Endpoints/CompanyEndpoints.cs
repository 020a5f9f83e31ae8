// Stand-in for the portal's own back-end server (which cannot be had): the supplier categories, company
// search over the registered suppliers and the global directory, a company's data, status and
// deletion, invitations, the .xlsx export and the supplier ratings.
using ClosedXML.Excel;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Endpoints;

public static class CompanyEndpoints
{
    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {

        api.MapPost("/companies/search", (HttpContext ctx, Store store, OrganizationSearchDto filter) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            var companies = filter.InGlobalDirectory ? store.DirectoryCompanies : store.Organizations.Where(o => o.IsSupplier);
            if (!string.IsNullOrWhiteSpace(filter.Name))
                companies = companies.Where(o => o.Name.Contains(filter.Name.Trim(), StringComparison.OrdinalIgnoreCase)
                    || o.TradingName.Contains(filter.Name.Trim(), StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrWhiteSpace(filter.Vat))
                companies = companies.Where(o => o.RegistrationNumber.Contains(filter.Vat.Trim()));
            if (filter.VatCountryIds.Any())
                companies = companies.Where(o => filter.VatCountryIds.Contains(o.VatCountry.Id));
            if (filter.CustomerCategoryCodes.Any())
                companies = companies.Where(o => o.CustomerCategoriesPartyCodes.Any(c => filter.CustomerCategoryCodes.Any(f => f.ToString() == c)));
            // A main category (a CPV division) takes in every code of its division.
            if (filter.CpvCodes.Any())
                companies = companies.Where(o => store.OrganizationCpvs.Any(c => c.OrganizationId == o.Id && filter.CpvCodes.Any(f => f[..2] == c.CpvCode[..2])));
            if (filter.ProfileCodes.Any())
                companies = companies.Where(o => filter.ProfileCodes.Contains(o.ProfileCode));
            if (filter.FromDateCreated is { } from)
                companies = companies.Where(o => o.CreatedAt.Date >= from.Date);
            if (filter.ToDateCreated is { } to)
                companies = companies.Where(o => o.CreatedAt.Date <= to.Date);
            return Results.Ok(companies.OrderBy(o => o.Name).Select(o => new ViewOrganizationDto
            {
                Id = o.Id,
                Name = o.Name,
                RegistrationNumber = o.RegistrationNumber,
                Description = o.Description,
                HasBeenInvited = store.Invitations.Any(i => i.OrganizationIdentifier == o.Identifier),
                CustomerCategoriesPartyCodes = o.CustomerCategoriesPartyCodes,
                IsFromGlobalDirectory = o.IsFromGlobalDirectory,
                Identifier = o.Identifier,
            }).ToList());
        });

        api.MapGet("/companies/{identifier}", (HttpContext ctx, Store store, string identifier) => Get(ctx, store, store.Company(identifier)));
        api.MapGet("/companies/id/{id:int}", (HttpContext ctx, Store store, int id) => Get(ctx, store, store.Organization(id)));

        // Staff update every supplier, a supplier's administrator its own organisation; the status has its own call.
        api.MapPut("/companies/id/{id:int}", (HttpContext ctx, Store store, int id, OrganizationDto changes) =>
        {
            var caller = store.User(ctx.User.UserId());
            var organization = store.Organization(id);
            if (organization is null) return Results.NotFound();
            if (caller is null || (caller.IsSupplier && (caller.OrganizationId != id || !caller.IsProfileAdmin))) return Results.Forbid();
            if (string.IsNullOrWhiteSpace(changes.Name) || changes.Rfxs.Any(e => !new System.ComponentModel.DataAnnotations.EmailAddressAttribute().IsValid(e)))
                return Results.BadRequest();
            organization.Name = changes.Name;
            organization.TradingName = changes.TradingName;
            organization.RegistrationNumber = changes.RegistrationNumber;
            organization.Description = changes.Description;
            organization.Address = changes.Address;
            organization.Country = store.Countries.FirstOrDefault(c => c.Id == changes.Country?.Id) ?? organization.Country;
            organization.Language = store.Languages.FirstOrDefault(l => l.Id == changes.Language?.Id) ?? organization.Language;
            organization.Currency = store.Currencies.FirstOrDefault(c => c.Id == changes.Currency?.Id) ?? organization.Currency;
            organization.Timezone = store.Timezones.FirstOrDefault(t => t.Id == changes.Timezone?.Id) ?? organization.Timezone;
            organization.Rfxs = changes.Rfxs.ToList();
            if (!caller.IsSupplier) organization.CustomerCategoriesPartyCodes = changes.CustomerCategoriesPartyCodes.ToList();
            return Results.NoContent();
        });

        api.MapPut("/companies/id/{id:int}/status", (HttpContext ctx, Store store, int id, [Microsoft.AspNetCore.Mvc.FromBody] Enums.Status status) =>
        {
            if (!IsStaff(ctx, store) || !store.User(ctx.User.UserId()).IsProfileAdmin) return Results.Forbid();
            if (store.Organization(id) is not { } organization) return Results.NotFound();
            organization.Status = new OrganizationStatusDto { Id = status, Name = status.ToString() };
            return Results.NoContent();
        });

        api.MapDelete("/companies/id/{id:int}", (HttpContext ctx, Store store, int id) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            return store.Organizations.RemoveAll(o => o.Id == id && o.IsSupplier) > 0 ? Results.NoContent() : Results.NotFound();
        });

        // One invitation per company, to its contact e-mails, with its own link.
        api.MapPost("/companies/invitations", (HttpContext ctx, Store store, InviteOrganizationsDto invitation) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            var companies = invitation.Identifiers.Select(store.Company).ToList();
            if (!companies.Any() || companies.Any(c => c is null) || string.IsNullOrWhiteSpace(invitation.Template.Subject))
                return Results.BadRequest();
            var origin = ctx.Request.Headers.Origin.FirstOrDefault() ?? string.Empty;
            foreach (var company in companies)
            {
                var code = Guid.NewGuid();
                string Fill(string text) => (text ?? string.Empty).Replace("%CompanyName%", company.Name).Replace("%InvitationLink%", $"{origin}/invitation/{code}");
                var (subject, body) = (Fill(invitation.Template.Subject), Fill(invitation.Template.Body));
                foreach (var to in company.Rfxs) store.SendEmail(to, subject, body);
                store.Invitations.Add(new Invitation
                {
                    ReferenceCode = code,
                    OrganizationIdentifier = company.Identifier,
                    OrganizationName = company.Name,
                    Emails = company.Rfxs.ToList(),
                    LanguageCode = invitation.Template.LanguageCode,
                    Subject = subject,
                    Body = body,
                    InvitedByUserId = ctx.User.UserId(),
                    CreatedAt = DateTime.UtcNow,
                });
                // What the invited company confirms when it opens the link.
                store.InvitedOrganizations.Add(new InvitedOrganization
                {
                    ReferenceCode = code.ToString(),
                    Name = company.Name,
                    TradingName = company.TradingName,
                    RegistrationNumber = company.RegistrationNumber,
                    Description = company.Description,
                    VatCountry = company.VatCountry,
                    Country = company.Country,
                    Address = company.Address,
                    Language = company.Language,
                    Timezone = company.Timezone,
                    Currency = company.Currency,
                    Rfxs = company.Rfxs.ToList(),
                    ProfileCode = company.ProfileCode,
                    Admin = new InvitationAdminDto { Email = company.Rfxs.FirstOrDefault() ?? string.Empty },
                    CpvCodes = store.OrganizationCpvs.Where(c => c.OrganizationId == company.Id).Select(c => c.CpvCode).ToList(),
                });
            }
            return Results.NoContent();
        });

        api.MapPost("/companies/export", (HttpContext ctx, Store store, ExportOrganizationsDtoCriteria criteria) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            var organizations = store.Organizations.Where(o => o.IsSupplier && criteria.Organizations.Contains(o.Id)).OrderBy(o => o.Name).ToList();
            using var workbook = new XLWorkbook();
            var sheet = workbook.AddWorksheet("Organizations");
            string[] header = { "Name", "Trading name", "VAT country", "VAT number", "Country", "City", "Street", "Telephone", "Contact e-mails", "Status", "Created" };
            for (var c = 0; c < header.Length; c++) sheet.Cell(1, c + 1).Value = header[c];
            var row = 2;
            foreach (var o in organizations)
            {
                object[] values = { o.Name, o.TradingName, o.VatCountry?.Code, o.RegistrationNumber, o.Country?.Name, o.Address?.City, o.Address?.Street,
                    o.Address?.Phone1, string.Join(", ", o.Rfxs), o.Status?.Name, o.CreatedAt.ToString("yyyy-MM-dd") };
                for (var c = 0; c < values.Length; c++) sheet.Cell(row, c + 1).Value = values[c]?.ToString() ?? string.Empty;
                row++;
            }
            sheet.Row(1).Style.Font.Bold = true;
            sheet.Columns().AdjustToContents();
            var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return Results.File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "Organizations.xlsx");
        });

        api.MapGet("/companies/{identifier}/scoring", (HttpContext ctx, Store store, string identifier) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.Company(identifier) is not { } company) return Results.NotFound();
            return Results.Ok(store.ScoringCategories.Select(c => new ScoringEntryDto
            {
                ScoringCategoryCode = c.ScoringCategoryCode,
                ScoringCategoryLocalizations = c.ScoringCategoryLocalizations,
                Rating = store.ScoringEntries.FirstOrDefault(e => e.OrganizationIdentifier == company.Identifier && e.ScoringCategoryCode == c.ScoringCategoryCode)?.Rating ?? 0,
            }).ToList());
        });

        api.MapPut("/companies/{identifier}/scoring", (HttpContext ctx, Store store, string identifier, List<ScoringEntryDto> entries) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.Company(identifier) is not { } company) return Results.NotFound();
            if (entries.Any(e => e.Rating is < 0 or > 5 || store.ScoringCategories.All(c => c.ScoringCategoryCode != e.ScoringCategoryCode)))
                return Results.BadRequest();
            store.ScoringEntries.RemoveAll(e => e.OrganizationIdentifier == company.Identifier);
            store.ScoringEntries.AddRange(entries.Select(e => new ScoringEntry { OrganizationIdentifier = company.Identifier, ScoringCategoryCode = e.ScoringCategoryCode, Rating = e.Rating }));
            return Results.NoContent();
        });
    }

    private static bool IsStaff(HttpContext ctx, Store store) => store.User(ctx.User.UserId()) is { IsSupplier: false };

    /// <summary>Staff see every company, a supplier its own organisation only.</summary>
    private static IResult Get(HttpContext ctx, Store store, Organization organization)
    {
        var caller = store.User(ctx.User.UserId());
        if (organization is null) return Results.NotFound();
        if (caller is null || (caller.IsSupplier && caller.OrganizationId != organization.Id)) return Results.Forbid();
        var profile = store.CompanyProfiles.FirstOrDefault(p => p.ProfileCode == organization.ProfileCode);
        return Results.Ok(new OrganizationDto
        {
            Id = organization.Id,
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
            CustomerCategoriesPartyCodes = organization.CustomerCategoriesPartyCodes,
            ProfileLocList = profile?.Titles.Select(t => new CompanyProfileLocalizationDto { LanguageCode = t.Key, CompanyProfileText = t.Value }).ToList(),
            Status = organization.Status,
            IsFromGlobalDirectory = organization.IsFromGlobalDirectory,
        });
    }
}
