/*
 * Attaches access tokens to outgoing requests whose address starts with the API base address plus
 * "api/". It does this by setting up the framework's AuthorizationMessageHandler, and it requests
 * a token before each send.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;

namespace VeldaBex.Portal;

public class CustomAuthorizationMessageHandler : AuthorizationMessageHandler
{
    IAccessTokenProvider _provider;

    public CustomAuthorizationMessageHandler(IAccessTokenProvider provider,
        NavigationManager navigation, IConfiguration configuration)
        : base(provider, navigation)
    {
        _provider = provider;
        // The token goes only to the back-end's api/ routes; its public/ routes serve the
        // anonymous pages.
        ConfigureHandler(new[] { configuration["ApiOptions:BaseAddress"] + "api/" });
    }

    /// <summary>
    /// The base SendAsync adds the bearer token only for authorized addresses, and throws
    /// AccessTokenNotAvailableException when no token can be obtained.
    /// </summary>
    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var token = await _provider.RequestAccessToken();        

        AccessToken accessToken = new AccessToken();
        token.TryGetToken(out accessToken);

        return await base.SendAsync(request, cancellationToken);
    }
}
