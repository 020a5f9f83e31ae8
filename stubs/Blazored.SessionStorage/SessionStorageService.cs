// Stand-in for the Blazored.SessionStorage package (not served here): the browser's
// sessionStorage, with only the members the portal calls.
using Blazored.SessionStorage;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage
{
    public interface ISessionStorageService
    {
        /// <summary>Writes the string as it is, without JSON.</summary>
        ValueTask SetItemAsStringAsync(string key, string data, CancellationToken cancellationToken = default);
    }

    public class SessionStorageService : ISessionStorageService
    {
        private readonly IJSRuntime _js;

        public SessionStorageService(IJSRuntime js) => _js = js;

        public ValueTask SetItemAsStringAsync(string key, string data, CancellationToken cancellationToken = default)
            => _js.InvokeVoidAsync("sessionStorage.setItem", cancellationToken, key, data);
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class SessionStorageServiceExtensions
    {
        public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
            => services.AddScoped<ISessionStorageService, SessionStorageService>();
    }
}
