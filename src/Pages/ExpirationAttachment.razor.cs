/*
 * Serves an authorized page at /expirationattachments that builds an attachment-expiration view
 * model on start-up and lets the user notify a supplier. Notifying fetches the supplier's contact
 * emails and shows them in a confirmation dialog. Only once the dialog is confirmed does the view
 * model send the notification, and a snackbar reports the outcome.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.AttachmentExpirationPageViewModel;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Email;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Pages
{
    [Authorize]
    [Route("/expirationattachments")]
    [Layout(typeof(MainLayout))]
    public partial class ExpirationAttachment
    {
        [CascadingParameter(Name = "User")]
        protected UserDto User { get; set; }

        private AttachmentExpirationViewModel _attachmentExpirationViewModel { get; set; }

        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            // Built here rather than at declaration because the injected services are only
            // assigned before initialization runs.
            _attachmentExpirationViewModel = new AttachmentExpirationViewModel(AttachmentService, EmailService);
            await _attachmentExpirationViewModel.Initialize();
            // Forces a re-render once Initialize has loaded the view model's data.
            StateHasChanged();
        }

        private async Task NotifySupplier(int supplierId)
        {
            var contactEmails = await EmailService.GetSupplierContactEmails(supplierId);

            // A null or empty string means no contacts were found, so the flow stops before any
            // dialog opens.
            if (string.IsNullOrEmpty(contactEmails))
            {
                Snackbar.Add(localizer.Keys["ExpirationAttachment:CouldntGetContactMails"],Severity.Error);
                return;
            }

            var emailList = contactEmails.Split(",").ToList();


            var parameters = new DialogParameters
            {
                { "ContentText", localizer.Keys["ExpirationAttachment:NotifySupplierContacts"] },
              { "Emails", emailList }

            };

            var options = new DialogOptions { MaxWidth = MaxWidth.Small };

            var result = await DialogService.Show<Components.PopUp.WarningPopUpComponentNotifySupplier>(localizer.Keys["ExpirationAttachment:NotifySupplier"], parameters, options).Result;

            // A dismissed or cancelled dialog ends the flow without notifying anyone.
            if (result.Canceled) return;

            // The view model's boolean result selects a success or a generic failure message.
            if(await _attachmentExpirationViewModel.NotifySupplier(supplierId))
                Snackbar.Add(localizer.Keys["ExpirationAttachment:NotificationSuccess"], Severity.Success);
            else
                Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);

        }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        [Inject]
        private IEmailService EmailService { get; set; }

        [Inject]
        private IAttachmentService AttachmentService { get; set; }
    }
}
