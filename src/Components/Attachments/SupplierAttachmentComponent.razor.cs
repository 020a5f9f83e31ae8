using Application.ViewModels.AttachmentPageViewModel;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;

namespace VeldaBex.Portal.Components.Attachments
{
    /// <summary>
    /// Inside an open folder: for staff with no supplier chosen, one card per supplier with files
    /// in it; otherwise the chosen supplier's (or the signed-in supplier's own) files.
    /// </summary>
    public partial class SupplierAttachmentComponent : ComponentBase
    {
        [Parameter] public CustomerCategoryViewModel SelectedCustomerCategoryViewModel { get; set; }

        /// <summary>A supplier card was clicked.</summary>
        [Parameter] public EventCallback<AttachmentOrganizationDto> Onclick { get; set; }

        [CascadingParameter(Name = "User")] protected UserDto User { get; set; }
    }
}
