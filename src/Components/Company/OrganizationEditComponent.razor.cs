/*
 * Backs a Blazor form for editing an organization: on first render it builds and loads a view
 * model unless a parent passed one in, and then the form's handlers change that view model and
 * call its async save, status and delete methods. Saving updates the organization, then sets its
 * status, then tells the parent through a callback and shows snackbar messages. Deleting first
 * asks for confirmation in a dialog. Category choices replace the view model's list, and category
 * labels are picked by current culture with a fallback language.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.Services.Common;
using Application.ViewModels.CompanyPageViewModel;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.LoadingSpinner;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Common.Utilities.Enums;
using static VeldaBex.Common.Utilities.Enums.Enums;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using MudBlazor;
using SDK.Interfaces.Category;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;

namespace VeldaBex.Portal.Components.Company
{
    public partial class OrganizationEditComponent: ComponentBase
    {
        /// <summary>
        /// Read only for the fallback language code used in StringCategoryLocalization.
        /// </summary>
        [Inject]
        IOptions<ApiOptions> api {get; set; }
        [Inject]private ISnackbar Snackbar { get; set; }
        [Inject]private ISupplierCategoriesService SupplierCategoriesService { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject]private NavigationManager NavigationManager { get; set; }
        [Inject] private ISettingsService SettingsService { get; set; }
        [Inject] private IOrganizationService OrganizationService { get; set; }        
        [Inject] private ILanguageContainerService localizer { get; set; }
        [CascadingParameter(Name = "User")] public UserDto LoggedUser { get; set; }
        [Parameter] public bool IsSupplier {get; set;}
        [Parameter] public int OrganizationId {get; set;}
        [Parameter] public bool IsFromGlobalDirectory {get; set;}
        /// <summary>
        /// Passed with OrganizationId to InitializeModel when this component builds its own view
        /// model.
        /// </summary>
        [Parameter] public string SelectedOrganizationIdentifier { get; set; } = string.Empty;
        [Parameter] public OrganizationEditComponentViewModel OrganizationEditComponentViewModel { get; set; }
        [Parameter] public EventCallback UpDateParent { get; set; }
        
        /// <summary>
        /// Stays true until OnInitializedAsync has the view model ready.
        /// </summary>
        bool loading=true;
        private bool resetValueOnEmptyTextL;
        private bool coerceTextL;
        private bool coerceValueL;

        private bool resetValueOnEmptyTextT;
        private bool coerceTextT;
        private bool coerceValueT;

        private bool resetValueOnEmptyTextC;
        private bool coerceTextC;
        private bool coerceValueC;

        private bool resetValueOnEmptyTextCountry;
        private bool coerceTextCountry;
        private bool coerceValueCountry;


        public string[] _errors { get; set; } = new string[0];
        private string _textValue = string.Empty;
        public MudForm _form { get; set; }
        public bool _success { get; set; }
        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            // A view model supplied by the parent is used as it is and not reloaded; only a null
            // one leads to a new model and a load.
            if (OrganizationEditComponentViewModel is null)
            {
                OrganizationEditComponentViewModel = new OrganizationEditComponentViewModel(OrganizationService, SettingsService, SupplierCategoriesService);
                await OrganizationEditComponentViewModel.InitializeModel(OrganizationId, SelectedOrganizationIdentifier);

            }
            // Overwrites the parameter value with the flag from the loaded organization.
            IsFromGlobalDirectory = OrganizationEditComponentViewModel.SelectedOrganizationDto.IsFromGlobalDirectory;
            loading = false;
            // Re-renders now that loading is false.
            StateHasChanged();
        }

        public void RemoveFromList(MudChip<string> chip)
        {
            OrganizationEditComponentViewModel.RemoveFromList(chip.Text);
        }

        private async Task Cancel()
        {
            // Leaves for the supplier list without saving any edits.
            SelectedOrganizationIdentifier = string.Empty;
            NavigationManager.NavigateTo("/registeredsuppliers");
        }

        private async Task Delete()
        {
            DialogParameters parameters = new();
            parameters.Add("ContentText", localizer.Keys["Company:DeleteCompanyWarning"]);
            var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall };
            var dialog = DialogService.Show<DeletePopUpComponent>(localizer.Keys["Company:CompanyDeletion"], parameters, options);
            // Waits for the user's choice; a canceled dialog returns with nothing deleted.
            DialogResult result = await dialog.Result;
            if (result.Canceled)
                return;
            // Navigates only when the delete reports success; on false the page stays and no
            // message is shown.
            if(await OrganizationEditComponentViewModel.DeleteOrganizationAsync())
            {
                NavigationManager.NavigateTo("/registeredsuppliers");
            }                        
        }

        private async Task Update()
        {            
            if(await OrganizationEditComponentViewModel.UpdateOrganizationAsync())
            {
                // Runs only after a successful update and sends the status id currently on the
                // dto, as last set by StatusValueChanged; the parent callback and save message
                // follow whether or not this step succeeds.
                if(await OrganizationEditComponentViewModel.SetActiveStatusAsync(OrganizationEditComponentViewModel.SelectedOrganizationDto.Status.Id))
                {
                    Snackbar.Add(localizer.Keys["Common:StatusUpdatedSuccess"], Severity.Success);
                }
                await UpDateParent.InvokeAsync();
                Snackbar.Add(localizer.Keys["Common:SaveSuccess"], Severity.Success);
            }
            else
            {
                Snackbar.Add(localizer.Keys["Common:ActionFailed"], Severity.Error);
            }            
        }
        public void MultiValueChangedSupplierCategories(HashSet<CustomersCategoryDto> ids){
            // A new list is built from the selected set each time, so categories that were
            // deselected drop out.
            OrganizationEditComponentViewModel.SelectedCustomerCategories = new List<CustomersCategoryDto>();
            foreach(var category in ids){
                OrganizationEditComponentViewModel.SelectedCustomerCategories.Add(category);
            }
        }
        
        public string StringCategoryLocalization(CustomersCategoryDto category){
            // Compares the first two letters of the culture name, so "de-DE" matches "de";
            // otherwise it tries the fallback language, then returns an empty string.
            var l = category.CustomersCategoryLocalizations.Where(c => c.LanguageCode == localizer.CurrentCulture.Name.Substring(0,2)).FirstOrDefault();
            if(l!= null) return l.Description;
            l = category.CustomersCategoryLocalizations.Where(c => c.LanguageCode == api.Value.FallBackLang).FirstOrDefault();
            if(l!= null) return l.Description;
            return string.Empty;  
        }
         private async Task StatusValueChanged(string selected)
        {
            // Stays 0 when no member name equals the selected text.
            Status val = 0;
            foreach (Status status in Enum.GetValues(typeof(Status)))
            {
                // Exact, case-sensitive name match; for example "Active" only matches a member
                // named exactly Active, while Name below keeps the text as given.
                if(Enum.GetName(typeof(Status), status) == selected){
                    val = status;
                    break;
                }
            }
            OrganizationEditComponentViewModel.SelectedOrganizationDto.Status.Id = val;
            OrganizationEditComponentViewModel.SelectedOrganizationDto.Status.Name = selected;
          
            StateHasChanged();
        }
        
    }
}
