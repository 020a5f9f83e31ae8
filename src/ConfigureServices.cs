/*
 * Registers the portal's client-side services for dependency injection. ApiOptions is exposed
 * directly as a singleton, and each SDK interface is mapped to its client as a scoped service. The
 * language client is built by a factory so it can get the tenant value. Local and session storage
 * helpers come last. In Blazor WebAssembly, scoped services live for the whole app instance.
 */
using Application.Helpers;
using Application.Interfaces.Helpers;
using Application.Services.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using SDK.Clients.Attachment;
using SDK.Clients.Billing;
using SDK.Clients.Category;
using SDK.Clients.CompanyProfiles;
using SDK.Clients.Customer;
using SDK.Clients.Email;
using SDK.Clients.Integration;
using SDK.Clients.Language;
using SDK.Clients.Messages;
using SDK.Clients.Organization;
using SDK.Clients.Questionnaire;
using SDK.Clients.Scoring;
using SDK.Clients.Settings;
using SDK.Clients.User;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Billing;
using SDK.Interfaces.Category;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Customer;
using SDK.Interfaces.Email;
using SDK.Interfaces.Integration;
using SDK.Interfaces.Language;
using SDK.Interfaces.Messages;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Questionnaire;
using SDK.Interfaces.Scoring;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;

namespace VeldaBex.Portal;

public static class ConfigureServices
{

    /// <summary>
    /// Returns the same collection so further registrations can be chained.
    /// </summary>
    public static IServiceCollection AddClientServices(this IServiceCollection services)
    {
        // Exposes the bound options object itself, so clients can take ApiOptions rather than
        // IOptions<ApiOptions>. Value is read on first resolution, and that instance is then
        // reused.
        services.AddSingleton(sp => sp.GetRequiredService<IOptions<ApiOptions>>().Value);
        services.AddScoped<ISettingsService, SettingsService>();
        services.AddScoped<ICustomerService, CustomerService>();
        services.AddScoped<IAttachmentService, AttachmentService>();
        services.AddScoped<IUserService, UserService>();
        services.AddScoped<IOrganizationService, OrganizationService>();
        services.AddScoped<IMessagesService, MessagesService>();
        services.AddScoped<IBillingService, BillingService>();
        services.AddScoped<ICompanyProfilesService, CompanyProfilesService>();
        services.AddScoped<IEmailService, EmailService>();
        services.AddScoped<IIntegrationService, IntegrationService>();
        // These interfaces and clients are written with full names because their namespaces are
        // not imported above.
        services.AddScoped<SDK.Interfaces.Aade.IAadeService, SDK.Clients.Aade.AadeService>();
        services.AddScoped<SDK.Interfaces.Registration.IRegistrationService, SDK.Clients.Registration.RegistrationService>();
        services.AddScoped<SDK.Interfaces.Cpv.ICpvService, SDK.Clients.Cpv.CpvService>();
        services.AddScoped<SDK.Interfaces.Scoring.IScoringCategoryService, SDK.Clients.Scoring.ScoringCategoryService>();
        services.AddScoped<SDK.Interfaces.Category.ISupplierCategoriesService, SDK.Clients.Category.SupplierCategoriesService>();
        services.AddScoped<IQuestionnairesService, QuestionnairesService>();
        services.AddScoped<SDK.Interfaces.SupplierRegistries.ISupplierRegistriesService, SDK.Clients.SupplierRegistries.SupplierRegistriesService>();
        services.AddScoped<SDK.Interfaces.Tender.ITenderService, SDK.Clients.Tender.TenderService>();
        // A factory is needed because LanguageService takes the tenant string from ApiOptions as
        // well as the HttpClient. Resolution throws if HttpClient has not been registered.
        services.AddScoped<ILanguageService>(sp => new LanguageService(sp.GetRequiredService<HttpClient>(), sp.GetRequiredService<ApiOptions>().xTenant));
        services.AddScoped<ILocalStorageService, LocalStorageService>();
        services.AddScoped<IMySessionStorageService, MySessionStorageService>();
        // Order among these calls does not matter, since nothing is resolved until the provider is
        // built.
        services.AddBlazoredSessionStorage();
        return services;
    }
}
