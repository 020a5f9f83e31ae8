/*
 * A customer's theme carried as plain data. Nothing here checks the colour strings or the image
 * ids.
 */
namespace VeldaBex.PortalService.Dtos;

/// <summary>A customer's colours, and the attachment ids of its banner, logo and icons.</summary>
public class CustomersThemeDto
{
    /// <summary>
    /// The image fields are nullable ids, and null means the server sent none.
    /// </summary>
    public int? BannerImageId { get; set; }
    public int? LogoImageId { get; set; }
    public int? TimeLineIconId { get; set; }
    public int? SpinnerImageId { get; set; }
    /// <summary>
    /// Each colour is a nullable string passed on exactly as sent. null means no value was set.
    /// </summary>
    public string? Backgroundcolor { get; set; }
    public string? BackgroundcolorAppBarFirst { get; set; }
    public string? BackgroundcolorSurfaceAndMenu { get; set; }
    public string? BackgroundcolorAppBarFirsttextColor { get; set; }
    public string? BackgroundcolorMenuText { get; set; }
    public string? BackgroundcolorMenuTextHover { get; set; }
    public string? BackgroundcolorMenuBackgroundHover { get; set; }
    public string? PrimaryButtonBackgroundColor { get; set; }
    public string? PrimaryButtonTextColor { get; set; }
    public string? SecondaryButtonBackgroundColor { get; set; }
    public string? SecondaryButtonTextColor { get; set; }
    public string? BackButtonColor { get; set; }
    public string? BackButtonColorHover { get; set; }
    public string? BackgroundFooter { get; set; }
    public string? TextcolorFooter { get; set; }
}
