/*
 * Adds the one GET helper that the SDK clients share for reads. It turns 204 and 404 into default
 * instead of an exception.
 */
using System.Net;
using System.Net.Http.Json;

namespace SDK.Utils;

public static class HttpClientExtensions
{
    /// <summary>GETs JSON; an empty answer (204 or 404) gives default.</summary>
    public static async Task<T?> GetOrDefaultAsync<T>(this HttpClient http, string uri, CancellationToken cancellationToken = default)
    {
        using var response = await http.GetAsync(uri, cancellationToken);
        if (response.StatusCode is HttpStatusCode.NoContent or HttpStatusCode.NotFound) return default;
        // Any other non-success status throws HttpRequestException. For a value type such as int,
        // the empty result is 0.
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>(cancellationToken);
    }
}
