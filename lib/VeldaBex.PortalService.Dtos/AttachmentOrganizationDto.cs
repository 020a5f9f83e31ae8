namespace VeldaBex.PortalService.Dtos;

/// <summary>A supplier organisation with its attachments in a category.</summary>
public class AttachmentOrganizationDto
{
    public int PartyId { get; set; }
    public string TradingName { get; set; } = string.Empty;
    public List<CustomersAttachmentDto>? customersAttachmentDtos { get; set; }
}
