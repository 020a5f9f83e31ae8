namespace Application.Services.Common;

/// <summary>The back-end settings of wwwroot/appsettings.json, section "ApiOptions".</summary>
public class ApiOptions
{
    /// <summary>Base address of the back-end.</summary>
    public string BaseAddress { get; set; } = string.Empty;
    /// <summary>Target name appended to application links as ?xtarget=.</summary>
    public string xTarget { get; set; } = string.Empty;
    /// <summary>The customer (tenant) this portal serves.</summary>
    public string xTenant { get; set; } = string.Empty;
    /// <summary>Two-letter language used when a text lacks the current language.</summary>
    public string FallBackLang { get; set; } = "en";
}
