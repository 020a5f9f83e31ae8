/*
 * Turns the tenant's theme into image sources and colour strings for the frame to bind.
 * InitializeModel fetches the theme for the configured tenant and resolves each image id through
 * the attachment service. Each colour is taken from the theme, or from a built-in default when the
 * theme leaves it null. Every property is null until InitializeModel has been awaited, so the
 * frame should render only after that.
 */
using Application.Services.Common;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Customer;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.LayoutViewModel;

/// <summary>The tenant's banner, icons and colours for the NoLayout frame.</summary>
public class NoLayoutViewModel
{
    /// <summary>
    /// Its xTenant value selects whose theme is loaded.
    /// </summary>
    private readonly ApiOptions _apiOptions;
    private readonly IAttachmentService _attachmentService;
    private readonly ICustomerService _customerService;

    public NoLayoutViewModel(ApiOptions apiOptions, IAttachmentService attachmentService, ICustomerService customerService)
    {
        _apiOptions = apiOptions;
        _attachmentService = attachmentService;
        _customerService = customerService;
    }

    public string? ImageSrc { get; set; }
    public string? TimeLineIcon { get; set; }
    public string? LogoImage { get; set; }
    public string? SpinnerImage { get; set; }
    public string? BackgroundFooter { get; set; }
    public string? TextcolorFooter { get; set; }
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

    /// <summary>Loads the theme; with no theme or a failing back-end, the portal's defaults stay.</summary>
    public async Task InitializeModel()
    {
        CustomersThemeDto? theme = null;
        // Only HttpRequestException is swallowed; any other exception from the customer service
        // propagates to the caller.
        try { theme = await _customerService.GetCustomerThemeAsync(_apiOptions.xTenant); }
        catch (HttpRequestException) { }
        // A null theme, from a tenant without one or from the caught failure, becomes an empty
        // DTO, so every line below falls back to its default.
        theme ??= new();
        // The four images are fetched one after another. A null id, or a null result from the
        // attachment service, selects the fallback.
        ImageSrc = await Image(theme.BannerImageId) ?? "/Images/banner.png";
        LogoImage = await Image(theme.LogoImageId) ?? "/Images/VeldaBex.png";
        // The timeline icon and spinner have no bundled image, so their fallback is an empty
        // string rather than a path.
        TimeLineIcon = await Image(theme.TimeLineIconId) ?? string.Empty;
        SpinnerImage = await Image(theme.SpinnerImageId) ?? string.Empty;
        Backgroundcolor = theme.Backgroundcolor ?? "#FFFFFF";
        BackgroundcolorAppBarFirst = theme.BackgroundcolorAppBarFirst ?? "#0C79FE";
        BackgroundcolorSurfaceAndMenu = theme.BackgroundcolorSurfaceAndMenu ?? "#FFFFFF";
        BackgroundcolorAppBarFirsttextColor = theme.BackgroundcolorAppBarFirsttextColor ?? "#1E293B";
        BackgroundcolorMenuText = theme.BackgroundcolorMenuText ?? "#1E293B";
        BackgroundcolorMenuTextHover = theme.BackgroundcolorMenuTextHover ?? "#0C79FE";
        BackgroundcolorMenuBackgroundHover = theme.BackgroundcolorMenuBackgroundHover ?? "#F1F5F9";
        PrimaryButtonBackgroundColor = theme.PrimaryButtonBackgroundColor ?? "#0C79FE";
        PrimaryButtonTextColor = theme.PrimaryButtonTextColor ?? "#FFFFFF";
        SecondaryButtonBackgroundColor = theme.SecondaryButtonBackgroundColor ?? "#FFFFFF";
        SecondaryButtonTextColor = theme.SecondaryButtonTextColor ?? "#0C79FE";
        BackButtonColor = theme.BackButtonColor ?? "#64748B";
        BackButtonColorHover = theme.BackButtonColorHover ?? "#475569";
        BackgroundFooter = theme.BackgroundFooter ?? "#1E293B";
        TextcolorFooter = theme.TextcolorFooter ?? "#FFFFFF";
    }

    /// <summary>
    /// A null id returns null without calling the attachment service.
    /// </summary>
    private async Task<string?> Image(int? attachmentId)
        => attachmentId is int id ? await _attachmentService.GetPublicImageAsync(id) : null;
}
