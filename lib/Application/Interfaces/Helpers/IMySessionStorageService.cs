namespace Application.Interfaces.Helpers;

/// <summary>The browser's sessionStorage, as plain strings.</summary>
public interface IMySessionStorageService
{
}
