namespace VeldaBex.PortalService.Dtos;

/// <summary>
/// A placeholder keyword for e-mail templates, with its IsMandatory flag.
/// </summary>
public class EmailKeyWordDto
{
    /// <summary>With its '%' delimiters.</summary>
    public string KeyWord { get; set; } = string.Empty;
    public bool IsMandatory { get; set; }
}
