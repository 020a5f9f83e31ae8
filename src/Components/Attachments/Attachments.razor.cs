/*
 * Shows a list of customer attachments supplied by the parent and lets the user delete or download
 * entries. Deleting asks for confirmation in a localized dialog and then calls the attachment
 * service. Only when the service reports success is the item removed from the bound list and
 * OnDelete raised. Downloads fetch a stream from the same service and pass it, with the file name,
 * to a JavaScript function through a stream reference.
 */
using AKSoftware.Localization.MultiLanguages;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using SDK.Interfaces.Attachment;

namespace VeldaBex.Portal.Components.Attachments
{
    public partial class Attachments : ComponentBase
    {
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IAttachmentService AttachmentService { get; set; }

        [Parameter] public List<CustomersAttachmentDto> CustomersAttachments { get; set; } = new();
        [Parameter] public bool CategoryNeedsExpiration { get; set; } = true;
        [Parameter] public bool SupplierCanDownload { get; set; }
        [Parameter] public EventCallback OnDelete { get; set; }

        [CascadingParameter(Name = "User")] protected UserDto User { get; set; }

		private async Task DeleteAttachment(int attachmentId)
		{
			var parameters = new DialogParameters();

			parameters.Add("ContentText", localizer.Keys["Attachments:AttachmentDeletePromt"]);

			var options = new DialogOptions() { MaxWidth = MaxWidth.ExtraSmall };
			var result = await DialogService.Show<DeletePopUpComponent>(localizer.Keys["Attachments:AttachmentDeletion"], parameters, options).Result;

			// A cancelled dialog returns before any service call, so nothing is deleted and no
			// re-render happens.
			if (result.Canceled)
			{
				return;
			}

			if (await AttachmentService.DeleteCustomerAttachement(attachmentId))
			{
				var objectToRemove = CustomersAttachments.Where(x=>x.AttachmentId == attachmentId).FirstOrDefault();
				CustomersAttachments.Remove(objectToRemove);
				await OnDelete.InvokeAsync();
			}


            // Re-renders whether or not the service reported a successful deletion.
            StateHasChanged();
		}

		private async Task DownloadAttachment(CustomersAttachmentDto selectedFile)
		{
			var fileStream = await AttachmentService.DownloadFile(selectedFile.AttachmentId);
			// A null stream means the download is skipped without any message.
			if (fileStream != null)
			{
                var fileName = selectedFile.FileName;
				// The using declaration disposes the stream reference once the JavaScript call has
				// finished.
				using var streamRef = new DotNetStreamReference(stream: fileStream);
				await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
			}
		}

	}
}
