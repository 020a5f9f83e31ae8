namespace Application.ViewModels.ServiceViewModel;

/// <summary>A service shown in a card.</summary>
public class ServiceViewModel
{
    public string Description { get; set; } = string.Empty;
    /// <summary>Base64 JPEG.</summary>
    public string Image { get; set; } = string.Empty;
}
