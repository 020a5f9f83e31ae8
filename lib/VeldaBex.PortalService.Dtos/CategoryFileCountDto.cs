namespace VeldaBex.PortalService.Dtos;

/// <summary>How many files an organisation has in one attachment category (the supplier's folder badge).</summary>
public class CategoryFileCountDto
{
    /// <summary>AttachmentCategoryCode as a string.</summary>
    public string CategoryCode { get; set; } = string.Empty;
    public int FileCount { get; set; }
}
