namespace VeldaBex.PortalService.Dtos;

/// <summary>A consent of the signed-in user, as sent to the back-end.</summary>
public class ConsentDto
{
    public string ConsentCode { get; set; } = string.Empty;
    public bool Value { get; set; }
}
