namespace Application.Interfaces.Helpers;

/// <summary>The browser's localStorage, as plain strings.</summary>
public interface ILocalStorageService
{
    Task<string?> GetItemAsync(string key);
    Task SetItemAsync(string key, string value);
}
