namespace Billing.API.DTOs.Models;

/// <summary>An application the user's organisation has paid for and may open.</summary>
public class ApplicationDto
{
    public int Id { get; set; }
    public string Description { get; set; } = string.Empty;
    public string Url { get; set; } = string.Empty;
    /// <summary>Base64 JPEG.</summary>
    public string Image { get; set; } = string.Empty;
    public Dictionary<string, string>? LocalizedNames { get; set; }
    public Dictionary<string, string>? LocalizedDescriptions { get; set; }
}
