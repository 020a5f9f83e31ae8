/*
 * Takes an optional attachment organization DTO from its parent as its only parameter and has no
 * other logic.
 */
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;

namespace VeldaBex.Portal.Components.Attachments
{
    public partial class AttachmentCardForSuppliers : ComponentBase
    {
        [Parameter] public AttachmentOrganizationDto? SelectedCategoryDto { get; set; }
    }
}
