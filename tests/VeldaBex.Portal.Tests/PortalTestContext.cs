using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.Json;
using Application.Services.Common;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using VeldaBex.PortalService;
using VeldaBex.PortalService.Auth;
using Xunit;

namespace VeldaBex.Portal.Tests;

/// <summary>
/// A bUnit context over the portal's own services (AddClientServices), talking to the back-end
/// stand-in run in-process, signed in as one of its seed users with a token it issued.
/// </summary>
public class PortalTestContext : BunitContext, IAsyncLifetime
{
    protected readonly WebApplicationFactory<Program> Backend = new();

    protected Store Store => Backend.Services.GetRequiredService<Store>();

    /// <summary>The portal's HttpClient for the back-end.</summary>
    protected readonly HttpClient Api;

    private BunitAuthorizationContext _authorization;

    protected PortalTestContext()
    {
        // Long enough for a busy machine; a wait ends as soon as what it asserts holds.
        DefaultWaitTimeout = TimeSpan.FromSeconds(15);
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddMudServices();
        Services.AddLanguageContainer(typeof(App).Assembly, CultureInfo.GetCultureInfo("en-US"), "Resources");
        Services.Configure<ApiOptions>(o => { o.xTenant = "veldabex"; o.xTarget = "veldabex"; o.FallBackLang = "en"; });
        Api = Backend.CreateClient();
        Services.AddSingleton(Api);
        Services.AddClientServices();
    }

    /// <summary>Signs in as a seed user through the stand-in's code flow; its token goes on every call.</summary>
    protected void SignIn(int userId, string name)
    {
        var http = Backend.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        var verifier = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        var challenge = Tokens.S256(verifier);
        const string redirect = "http://localhost/authentication/login-callback";
        var authorize = http.GetAsync($"/connect/authorize?client_id=veldabex-portal&response_type=code&scope=openid&redirect_uri={Uri.EscapeDataString(redirect)}&code_challenge={challenge}&code_challenge_method=S256&state=s&nonce=n&user={userId}").Result;
        Assert.Equal(HttpStatusCode.Redirect, authorize.StatusCode);
        var code = System.Web.HttpUtility.ParseQueryString(authorize.Headers.Location!.Query)["code"];
        var token = http.PostAsync("/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code", ["code"] = code!, ["code_verifier"] = verifier,
            ["redirect_uri"] = redirect, ["client_id"] = "veldabex-portal",
        })).Result.Content.ReadFromJsonAsync<JsonElement>().Result.GetProperty("access_token").GetString();
        Api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        (_authorization ??= AddAuthorization()).SetAuthorized(name);
    }

    /// <summary>Renders content beside MudBlazor's popover, dialog and snackbar providers, as the layout would.</summary>
    protected IRenderedComponent<ContainerFragment> RenderWithProviders(RenderFragment content) => Render(b =>
    {
        b.OpenComponent<MudBlazor.MudPopoverProvider>(0); b.CloseComponent();
        b.OpenComponent<MudBlazor.MudDialogProvider>(1); b.CloseComponent();
        b.OpenComponent<MudBlazor.MudSnackbarProvider>(2); b.CloseComponent();
        b.AddContent(3, content);
    });

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services can only be disposed asynchronously.
    async Task IAsyncLifetime.DisposeAsync()
    {
        await base.DisposeAsync();
        await Backend.DisposeAsync();
    }

    protected override void Dispose(bool disposing) { }
}
