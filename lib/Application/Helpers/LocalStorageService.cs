/*
 * Reads and writes string values in the browser's localStorage by calling getItem and setItem
 * through JavaScript interop; a key that is not stored comes back as null.
 */
using Application.Interfaces.Helpers;
using Microsoft.JSInterop;

namespace Application.Helpers;

public class LocalStorageService : ILocalStorageService
{
    private readonly IJSRuntime _js;

    public LocalStorageService(IJSRuntime js) => _js = js;

    public async Task<string?> GetItemAsync(string key) => await _js.InvokeAsync<string?>("localStorage.getItem", key);

    public async Task SetItemAsync(string key, string value) => await _js.InvokeVoidAsync("localStorage.setItem", key, value);
}
