namespace VeldaBex.PortalService.Dtos;

/// <summary>A folder (category) of attachments, with one localization per language.</summary>
public class AttachmentCategoryDTO
{
    public Guid AttachmentCategoryCode { get; set; }
    public List<AttachmentCategoryLocalizationDto> Localizations { get; set; } = new();
    public bool InternalUseOnly { get; set; }
    public bool? SupplierCanDownload { get; set; }
    public bool NeedsExpiration { get; set; }
    public int OrganizationsWithAttachemntsInThisCategoryCount { get; set; }
}
