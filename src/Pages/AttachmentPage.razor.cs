/*
 * Runs a Blazor page that lists attachment categories and lets the user select, create, edit,
 * upload to and delete them through MudBlazor dialogs. All data work goes through one
 * AttachmentPageViewModel, which is built from the injected services and the cascaded user only
 * after the first render; the handlers rely on it being there. Each handler awaits a view-model
 * call or a dialog result and then calls StateHasChanged so the page redraws. Supplier users take
 * a shorter path: Back skips the organization level, and uploads adjust per-category file counts.
 */
using Application.ViewModels.AttachmentPageViewModel;
using Application.Services.Common;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Blazored.SessionStorage;
using Billing.API.DTOs;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using MudBlazor;
using SDK.Clients.Organization;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Organization;

namespace VeldaBex.Portal.Pages
{
    [Route("/attachment")]
    [Authorize]
    [Layout(typeof(Shared.MainLayout))] //this has to be added per page!
    public partial class AttachmentPage : ComponentBase
    {
        /// <summary>
        /// Cleared only after InitializeModel completes in OnAfterRenderAsync.
        /// </summary>
        private bool loading = true;
        private bool loadingNew = true;
        /// <summary>
        /// Raised only while DeleteCategory runs, so the page can show a busy state during the
        /// deletion.
        /// </summary>
        private bool loadingComponent = false;
        private AttachmentPageViewModel _attachmentPageViewModel;

        [Inject]
        private ApiOptions ApiOptions { get; set; }

        [Inject]
        private IOrganizationService OrganizationService { get; set; }

        [Inject]
        private IAttachmentService AttachmentService { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        [Inject]
        NavigationManager NavigationManager { get; set; }

        [CascadingParameter(Name = "User")]
        protected UserDto User { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Setup runs once, after the first render, and is not repeated on later renders. The
            // explicit StateHasChanged below is needed because changing state in
            // OnAfterRenderAsync does not trigger another render by itself.
            if (firstRender)
            {
                this.InitLocalizedComponent(localizer);

                //get all categories from the API 
                _attachmentPageViewModel = new AttachmentPageViewModel(Configuration, AttachmentService, OrganizationService, User, ApiOptions);
                await _attachmentPageViewModel.InitializeModel();
                loading = false;
                StateHasChanged();
            }
        }

        private async Task Onclick(AttachmentCategoryDTO selectedCategory)
        {
            await _attachmentPageViewModel.SelectCategory(selectedCategory);
            StateHasChanged();
        }

        private async Task AddNew()
        {
            // The new category is prefilled for the current culture name, for example "en-US". It
            // then opens in the edit dialog with toCreate set to true, so a confirmed result is
            // added rather than updated.
            var newCategory = await _attachmentPageViewModel.FillNewCategory(localizer.CurrentCulture.Name);
            await Edit(newCategory, true);
            StateHasChanged();
        }

        private async Task Back()
        {
            // Back steps up one level. A non-supplier with an organization selected (PartyId not
            // 0) has only that organization cleared. In every other case, including every
            // supplier, the whole selected category is replaced with an empty view model.
            if (_attachmentPageViewModel.SelectedCategoryDto.SelectedAttachementOrganizationDto.PartyId != 0 && !User.IsSupplier)
                _attachmentPageViewModel.SelectedCategoryDto.SelectedAttachementOrganizationDto = new AttachmentOrganizationDto();
            else
                _attachmentPageViewModel.SelectedCategoryDto = new CustomerCategoryViewModel(AttachmentService, OrganizationService, Configuration, User, ApiOptions);
            StateHasChanged();
        }

        private async Task Edit(AttachmentCategoryDTO toEdit, bool toCreate)
        {
            // With BackdropClick false, a click outside the dialog does not close it, so the
            // dialog ends only through its own controls.
            DialogOptions options = new DialogOptions() { MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true, BackdropClick = false };
            var parameters = new DialogParameters();
            parameters.Add("CustomerCategoryViewModel", toEdit);
            parameters.Add("ToCreate", toCreate);
            var generatedDialog = DialogService.Show<Components.PopUp.CustomerCategoryEditComponent>(toCreate ? localizer.Keys["Attachments:CreateCategory"] : localizer.Keys["Attachments:EditCategory"], parameters, options);
            var result = await generatedDialog.Result;
            // A cancel or an empty result leaves the model unchanged. Data is cast back to
            // AttachmentCategoryDTO, so the dialog must return that type.
            if (result.Data != null && !result.Canceled)
            {
                if (toCreate)
                    await _attachmentPageViewModel.AddNewCategory((AttachmentCategoryDTO)result.Data);
                else
                    await _attachmentPageViewModel.UpdateCategory((AttachmentCategoryDTO)result.Data);
                StateHasChanged();
            }
        }

        private async Task Upload(AttachmentCategoryDTO toUpload)
        {
            // A fresh view model wraps the category for the upload dialog. Its Files count is read
            // after the dialog closes to update the badge.
            var category = new CustomerCategoryViewModel(AttachmentService, OrganizationService, Configuration, User, ApiOptions);
            category.CategoryDto = toUpload;
            DialogOptions options = new DialogOptions() { MaxWidth = MaxWidth.ExtraLarge, FullWidth = true, BackdropClick = false };
            var parameters = new DialogParameters();
            parameters.Add("CustomerCategoryViewModel", category);
            var generatedDialog = DialogService.Show<Components.PopUp.CustomerAttachmentUploadComponent>(localizer.Keys["Attachments:UploadFile"], parameters, options);
            var result = await generatedDialog.Result;
            if (result.Canceled)
                return;

            // Only suppliers see file counts as badges. An existing entry is bumped by the
            // number of files uploaded locally, which saves a round trip. A folder with no entry yet is refetched, because
            // there is nothing to increment.
            if (User.IsSupplier)
            {
                // Codes are compared as strings, so AttachmentCategoryCode is converted with
                // ToString. For example, a folder showing 3 files with 2 uploaded becomes 5.
                var folder = _attachmentPageViewModel.CategoryFileCounts.Where(cfc => cfc.CategoryCode == toUpload.AttachmentCategoryCode.ToString()).ToList().FirstOrDefault();
                if (folder != null)
                    folder.FileCount = folder.FileCount + category.Files.Count;
                else
                    await _attachmentPageViewModel.FillCategoryFileCounts();
            }

            StateHasChanged();
        }

        private async Task Delete(AttachmentCategoryDTO toDelete)
        {
            var parameters = new DialogParameters();
            parameters.Add("ContentText", localizer.Keys["Attachments:CategoryDeletePrompt"]);
            DialogOptions options = new DialogOptions() { MaxWidth = MaxWidth.ExtraSmall };
            var dialog = DialogService.Show<Components.PopUp.DeletePopUpComponentVer2>(localizer.Keys["Attachments:CategoryDelete"], parameters, options);
            var result = await dialog.Result;
            if (result.Canceled)
                return;

            // The busy flag is rendered before the awaited delete starts and cleared after it
            // finishes.
            loadingComponent = true;
            StateHasChanged();

            await _attachmentPageViewModel.DeleteCategory(toDelete);

            loadingComponent = false;
            StateHasChanged();
        }

        private async Task OnSelectSupplier(AttachmentOrganizationDto selected)
        {
            // This sets only the organization on the currently selected category, which Back later
            // clears when PartyId is nonzero.
            _attachmentPageViewModel.SelectedCategoryDto.SelectedAttachementOrganizationDto = selected;
            StateHasChanged();
        }
    }
}
