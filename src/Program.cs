using System.Globalization;
using System.Reflection;
using Application.Services.Common;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;
using VeldaBex.Portal;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

var apiOptions = builder.Configuration.GetSection("ApiOptions").Get<ApiOptions>()!;
builder.Services.Configure<ApiOptions>(builder.Configuration.GetSection("ApiOptions"));

builder.Services.AddMudServices();
builder.Services.AddLanguageContainer(Assembly.GetExecutingAssembly(), CultureInfo.GetCultureInfo("en-US"), "Resources");
builder.Services.AddOidcAuthentication(options => builder.Configuration.Bind("Oidc", options.ProviderOptions));
var appConfigurationConnectionString = builder.Configuration["AppConfigurationConnectionString"];
if (!string.IsNullOrEmpty(appConfigurationConnectionString))
{
    await new AzureSettingsConfigurationHelper(builder.Configuration, appConfigurationConnectionString).AddAzureAppConfigurationAsync();
}
builder.Services.AddTransient<CustomAuthorizationMessageHandler>();
// Only the back-end's api/ routes need a token; its public/ routes serve the anonymous pages.
builder.Services.AddHttpClient("PortalService", client => client.BaseAddress = new Uri(apiOptions.BaseAddress))
    .AddHttpMessageHandler(sp => sp.GetRequiredService<CustomAuthorizationMessageHandler>()
        .ConfigureHandler(new[] { apiOptions.BaseAddress + "api/" }));
builder.Services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("PortalService"));
builder.Services.AddAutoMapper(typeof(Program).Assembly);
builder.Services.AddClientServices();

await builder.Build().RunAsync();
