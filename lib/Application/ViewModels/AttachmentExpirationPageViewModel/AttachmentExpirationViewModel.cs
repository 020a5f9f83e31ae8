/*
 * Lists the attachments that expire within a chosen date range, grouped by organisation, and sends
 * one supplier a notice about them. Initialize loads the categories that GetCategoryName looks
 * names up in, so it runs first. SearchFilesForExpiration records the dates it searched with.
 * NotifySupplier sends those recorded dates, not the current FromDate and ToDate, so the notice
 * matches the list on screen even after the pickers change.
 */
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Email;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.AttachmentExpirationPageViewModel;

/// <summary>Documents whose expiry falls in a date range, per supplier, and the notice to a supplier's contacts.</summary>
public class AttachmentExpirationViewModel
{
    private readonly IAttachmentService _attachmentService;
    private readonly IEmailService _emailService;
    private List<AttachmentCategoryDTO> _categories = new();
    /// <summary>
    /// The range of the last search; both stay default(DateTime) until a search has run.
    /// </summary>
    private DateTime _searchedFrom;
    private DateTime _searchedTo;

    public AttachmentExpirationViewModel(IAttachmentService attachmentService, IEmailService emailService)
    {
        _attachmentService = attachmentService;
        _emailService = emailService;
    }

    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }

    public List<AttachmentOrganizationDto> AtachmentOrganizations { get; set; } = new();

    public async Task Initialize() => _categories = await _attachmentService.GetAttachmentCategoriesAsync();

    /// <summary>
    /// Both dates must be set, and a one-day range (From equal to To) is allowed.
    /// </summary>
    public bool HasSelectedDates() => FromDate.HasValue && ToDate.HasValue && FromDate <= ToDate;

    public async Task SearchFilesForExpiration()
    {
        if (!HasSelectedDates()) return;
        _searchedFrom = FromDate.Value;
        _searchedTo = ToDate.Value;
        AtachmentOrganizations = await _attachmentService.GetExpiringAttachmentsAsync(_searchedFrom, _searchedTo);
    }

    public string GetCategoryName(Guid categoryCode, string cultureName)
    {
        var localizations = _categories.FirstOrDefault(c => c.AttachmentCategoryCode == categoryCode)?.Localizations;
        // Matches on the culture's first two letters, so "fr-BE" looks for "fr". When that is
        // missing, the category's first localization is used. An unknown category, or one with no
        // localizations, gives an empty string.
        var localization = localizations?.FirstOrDefault(l => l.LanguageCode == cultureName.Substring(0, 2)) ?? localizations?.FirstOrDefault();
        return localization?.Description ?? string.Empty;
    }

    /// <summary>E-mails the supplier's contacts about its documents expiring in the range last searched.</summary>
    public async Task<bool> NotifySupplier(int supplierPartyId)
        => await _emailService.SendExpiringAttachmentsNotificationAsync(supplierPartyId, _searchedFrom, _searchedTo);
}
