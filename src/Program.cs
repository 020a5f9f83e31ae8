/*
 * Configures the WebAssembly host with the root components, MudBlazor, the language container for
 * the Resources folder with en-US as its default, and OIDC sign-in bound to the Oidc section. It
 * also registers a named PortalService HttpClient whose requests pass through
 * CustomAuthorizationMessageHandler. After the host is built, a language stored under "lang" in
 * local storage becomes the app culture before the app starts running.
 */
using System.Globalization;
using System.Reflection;
using AKSoftware.Localization.MultiLanguages;
using Application.Interfaces.Helpers;
using Application.Services.Common;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;
using VeldaBex.Portal;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// This is read here for the client's base address, and the same section is also registered as
// options for injection.
var apiOptions = builder.Configuration.GetSection("ApiOptions").Get<ApiOptions>()!;
builder.Services.Configure<ApiOptions>(builder.Configuration.GetSection("ApiOptions"));

builder.Services.AddMudServices();
builder.Services.AddLanguageContainer(Assembly.GetExecutingAssembly(), CultureInfo.GetCultureInfo("en-US"), "Resources");
builder.Services.AddOidcAuthentication(options => builder.Configuration.Bind("Oidc", options.ProviderOptions));
var appConfigurationConnectionString = builder.Configuration["AppConfigurationConnectionString"];
// Azure App Configuration is added only when a connection string is configured.
if (!string.IsNullOrEmpty(appConfigurationConnectionString))
{
    await new AzureSettingsConfigurationHelper(builder.Configuration, appConfigurationConnectionString).AddAzureAppConfigurationAsync();
}
builder.Services.AddTransient<CustomAuthorizationMessageHandler>();
builder.Services.AddHttpClient("PortalService", client => client.BaseAddress = new Uri(apiOptions.BaseAddress))
    .AddHttpMessageHandler<CustomAuthorizationMessageHandler>();
// Components that inject a plain HttpClient get the named client, along with its base address and
// handler.
builder.Services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("PortalService"));
builder.Services.AddAutoMapper(typeof(Program).Assembly);
builder.Services.AddClientServices();

var host = builder.Build();
// The language picked last time applies from the first page on.
var lang = await host.Services.GetRequiredService<ILocalStorageService>().GetItemAsync("lang");
if (!string.IsNullOrEmpty(lang))
{
    // Setting both defaults makes number and date formatting follow the stored language, not only
    // the texts.
    CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo(lang);
    host.Services.GetRequiredService<ILanguageContainerService>().SetLanguage(CultureInfo.GetCultureInfo(lang));
}
await host.RunAsync();
