/*
 * Identifies one message attachment by its id and carries its file name.
 */
namespace VeldaBex.PortalService.Dtos;

public class MessagesAttachmentDto
{
    public int MessageAttachmentId { get; set; }
    public string FileName { get; set; } = string.Empty;
}
