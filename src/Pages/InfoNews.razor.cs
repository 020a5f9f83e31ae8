/*
 * Backs an authorized admin page for info news announcements. It loads them once from the settings
 * service into a master list and copies that into the displayed list, which the search rebuilds
 * from the master. Edit, create and delete each open a MudBlazor dialog and call the settings
 * service only when the dialog is not cancelled. They then update the local lists in place rather
 * than reloading. Both lists hold the same object references, so changes must be applied to both
 * to survive a later search.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;
using SDK.Interfaces.Settings;

namespace VeldaBex.Portal.Pages
{
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/infonews")]
    public partial class InfoNews
    {
        [Inject] private ISnackbar? Snackbar { get; set; }
        [Inject] private ILanguageContainerService? localizer { get; set; }
        [Inject] private IDialogService? DialogService { get; set;}
        [Inject] private ISettingsService SettingsService { get; set; }
        /// <summary>
        /// Stays true until OnInitializedAsync has fetched the news.
        /// </summary>
        private bool loading = true;
        /// <summary>
        /// Master list of every fetched announcement plus those created on this page; searching
        /// never shrinks it.
        /// </summary>
        public List<InfoNewAdminDto> _allOrgNews { get; set; } = [];
        /// <summary>
        /// Displayed subset; it is replaced with a new list rather than filtered in place, so
        /// removals here never touch the master list.
        /// </summary>
        public List<InfoNewAdminDto> _orgNewsToShow { get; set; } = [];
        /// <summary>
        /// Filter text; empty or whitespace-only text shows every announcement.
        /// </summary>
        private string _searchOrgNews = string.Empty;

        private string _deleteIcon = "<g clip-path=\"url(#clip0_2071_7782)\"><path d=\"M17 6H22V8H20V21C20 21.2652 19.8946 21.5196 19.7071 21.7071C19.5196 21.8946 19.2652 22 19 22H5C4.73478 22 4.48043 21.8946 4.29289 21.7071C4.10536 21.5196 4 21.2652 4 21V8H2V6H7V3C7 2.73478 7.10536 2.48043 7.29289 2.29289C7.48043 2.10536 7.73478 2 8 2H16C16.2652 2 16.5196 2.10536 16.7071 2.29289C16.8946 2.48043 17 2.73478 17 3V6ZM18 8H6V20H18V8ZM9 11H11V17H9V11ZM13 11H15V17H13V11ZM9 4V6H15V4H9Z\"/></g><defs><clipPath id=\"clip0_2071_7782\"><rect width=\"24\" height=\"24\"/></clipPath></defs>";

        private string _editIcon = "<g clip-path=\"url(#clip0_2346_11062)\"><path d=\"M15.728 9.68608L14.314 8.27208L5 17.5861V19.0001H6.414L15.728 9.68608ZM17.142 8.27208L18.556 6.85808L17.142 5.44408L15.728 6.85808L17.142 8.27208ZM7.242 21.0001H3V16.7571L16.435 3.32208C16.6225 3.13461 16.8768 3.0293 17.142 3.0293C17.4072 3.0293 17.6615 3.13461 17.849 3.32208L20.678 6.15108C20.8655 6.33861 20.9708 6.59292 20.9708 6.85808C20.9708 7.12325 20.8655 7.37756 20.678 7.56508L7.243 21.0001H7.242Z\"/></g><defs><clipPath id=\"clip0_2346_11062\"><rect width=\"24\" height=\"24\"/></clipPath></defs>";


        /// <summary>
        /// Localizer setup comes before the fetch, and the displayed list is a separate copy so the
        /// two can diverge during search.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            _allOrgNews = await SettingsService.GetInfoNewsAsync();       
            _orgNewsToShow = new List<InfoNewAdminDto>(_allOrgNews);

            loading = false;
            StateHasChanged();
        }

        /// <summary>
        /// Each call restarts from the full master list, so widening a search after narrowing it
        /// brings rows back.
        /// </summary>
        private List<InfoNewAdminDto> SearchOrgNews()
        {
            _orgNewsToShow = new List<InfoNewAdminDto>(_allOrgNews);

            if (string.IsNullOrWhiteSpace(_searchOrgNews))
            {
                StateHasChanged();
                return _orgNewsToShow;
            }

            // Keeps a row if any of its localizations has a Subject containing the text;
            // string.Contains is case-sensitive and ordinal, so "Up" matches "Update" but not
            // "update".
            var searchOrgNews = _allOrgNews.Where(news =>
            news.Localizations != null &&
            news.Localizations.Any(localization => localization.Subject.Contains(_searchOrgNews))).ToList();

            if (searchOrgNews != null)
            {
                _orgNewsToShow = new List<InfoNewAdminDto>(searchOrgNews);
            }

            StateHasChanged();
            return _orgNewsToShow;
        }

        /// <summary>
        /// Opens the edit dialog on the chosen row and sends the returned object to the settings
        /// service.
        /// </summary>
        private async Task Edit(InfoNewAdminDto selectedOrgNews)
        {
            var options = new DialogOptions
            {
                MaxWidth = MaxWidth.Medium,
                FullWidth = true,
                BackdropClick = false,
                CloseOnEscapeKey = true,
                CloseButton = true
            };

            var parameters = new DialogParameters();
            parameters.Add("SelectedInfoNews", selectedOrgNews);


            var dialog = await DialogService!.Show<Components.PopUp.InfoNewsEditComponent>(localizer!.Keys["Common:Edit"], parameters, options).Result;

            // A null or cancelled result ends here with no service call.
            if (dialog is null || dialog is not null && dialog.Canceled)
            {
                return;
            }

            var newInfonew= (InfoNewAdminDto)dialog.Data;

            await SettingsService.UpdateInfoNew(newInfonew);                        

            // Only Localizations is copied back onto the existing row; because both lists
            // reference that object, both show the change without being modified.
            selectedOrgNews.Localizations = newInfonew.Localizations;          

            StateHasChanged();
        }

        /// <summary>
        /// Opens the same edit dialog with an empty DTO and adds the result locally once the
        /// service returns an id.
        /// </summary>
        private async Task CreateAnnoucement()
        {
            var infoNew = new InfoNewAdminDto();

            var options = new DialogOptions
            {
                MaxWidth = MaxWidth.Medium,
                FullWidth = true,
                BackdropClick = false,
                CloseOnEscapeKey = true,
                CloseButton = true
            };

            var parameters = new DialogParameters();
            parameters.Add("SelectedInfoNews", infoNew);

            var dialog = await DialogService!.Show<Components.PopUp.InfoNewsEditComponent>(localizer!.Keys["InfoNews:NewAnnoucement"], parameters, options).Result;

            if (dialog is null || (dialog is not null && dialog.Canceled))
            {
                return;
            }

            var newInfoNew = (InfoNewAdminDto)dialog.Data;
            
            var id = await SettingsService.CreateInfoNew(newInfoNew);

            // An id above zero means the create succeeded; Id and CreatedAt are filled in locally,
            // with CreatedAt as the current UTC time.
            if (id > 0)
            {
                newInfoNew.Id = id;
                newInfoNew.CreatedAt = DateTime.UtcNow;
                Snackbar!.Add(localizer.Keys["Common:SaveSuccess"] ?? "", Severity.Success);

                if (newInfoNew.AnchoredHomePage == true)
                {
                    // Creating a pinned announcement removes the first pinned row from both
                    // lists, so at most one pinned row stays, even after a later search.
                    var existingInfoNew = _allOrgNews!.Where(n => n.AnchoredHomePage == true).FirstOrDefault();
                    if (existingInfoNew != null)
                    {
                        _orgNewsToShow.Remove(existingInfoNew);
                        _allOrgNews.Remove(existingInfoNew);
                    }
                }

                // Appended to the displayed list whatever the current search text, so the new row
                // shows even if it would not match the filter.
                _orgNewsToShow.Add(newInfoNew);
                _allOrgNews.Add(newInfoNew);
            }
            else
            {
                // On a zero or negative id nothing is added to either list.
                Snackbar!.Add(localizer.Keys["Common:ActionFailed"] ?? "", Severity.Error);
            }

            StateHasChanged();
        }


        /// <summary>
        /// Asks for confirmation in the delete pop-up, then deletes by Id through the settings
        /// service.
        /// </summary>
        private async Task Delete(InfoNewAdminDto selectedOrgNews)
        {
            // Create parameters to pass into the DeletePopUpComponent
            var parameters = new DialogParameters
            {
                {"ContentText", localizer!.Keys["InfoNews:DeleTeAnnoucementPrompt"] }
            };

            var options = new DialogOptions
            {
                MaxWidth = MaxWidth.ExtraSmall
            };

            var dialog = await DialogService!.Show<Components.PopUp.DeletePopUpComponent>(localizer!.Keys["InfoNews:DeleteAnnouccementTitle"], parameters, options).Result;

            if (dialog.Canceled)
            {
                return;
            }

            
            // Only the row's Id is sent to the service; the local object is untouched until the
            // result is known.
            var isDeleted = await SettingsService.DeleteInfoNew(selectedOrgNews.Id);                    

            if (isDeleted)
            {
                // The row is removed by reference from both lists, and only after the service
                // confirms the delete, so a later search does not bring it back.
                _orgNewsToShow.Remove(selectedOrgNews);
                _allOrgNews.Remove(selectedOrgNews);
                Snackbar!.Add(localizer.Keys["Common:DeleteSuccess"] ?? "", Severity.Success);
            }
            else
            {
                // On failure the row stays in both lists and an error snackbar is shown.
                Snackbar!.Add(localizer.Keys["Common:ActionFailed"] ?? "", Severity.Error);
            }

            StateHasChanged();
        }

    }
}
