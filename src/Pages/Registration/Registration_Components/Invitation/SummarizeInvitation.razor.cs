/*
 * Code-behind for a Blazor registration component that completes an invitation. On initialization
 * it loads company profiles through the injected view model, and email chips are added and removed
 * through that same view model. Signing up first checks the required organization and admin
 * fields, a selected profile with a code, and at least one Rfx, then validates the MudForm. Only
 * when both pass does it complete registration, run the follow-up calls and navigate; otherwise it
 * revalidates the form so the errors show.
 */
using Application.ViewModels.InvitationViewModel;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.ComponentModel.DataAnnotations;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.Invitation
{
    public partial class SummarizeInvitation
    {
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


        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private ILanguageContainerService localizer { get; set; }
        [Parameter]
        public InvitationViewModel InvitationViewModel { get; set; }
        public string[] _errors { get; set; } = { };
        private bool _loading = true;
        private bool _processing = false;
        private string _textValue = string.Empty;
        private List<CompanyProfileDto> _CompanyProfileList = new List<CompanyProfileDto>();
        /// <summary>
        /// Gives the text of a profile's first localization, or null when the profile is null or
        /// has no localizations.
        /// </summary>
        private Func<CompanyProfileDto, string> convertFuncCompProf =
ci =>
{
    if (ci == null)
        return null;

    return ci.CompanyProfileLocalizations.FirstOrDefault()?.CompanyProfileText;
};
        private bool _isEmailValid = true;
        public bool _success  { get; set; }
          public MudForm _form { get; set; }

        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            _CompanyProfileList =await InvitationViewModel.GetCompanyProfileListAsync();
            
            // Loading is cleared only after the profile list arrives, and StateHasChanged
            // re-renders with the list.
            _loading = false;
            StateHasChanged();
        }
        public  void RemoveFromList(MudChip<string> chip)
        {
           InvitationViewModel.RemoveFromList(chip.Text);
        }
        private async Task AddEmailTolist(string value)
        {
            // The view model's answer sets _isEmailValid, so a rejected value flips the flag to
            // false for the markup.
            _isEmailValid = InvitationViewModel.AddTolist(value);
            StateHasChanged();
        }
        private async Task SignUp()
        {
          await  CheckSuccess();
            if (_success)
            {
                _processing = true;
                // The returned id feeds all three follow-up calls, which run in order before
                // navigating.
                OrganizationCreationResponseDto response = await InvitationViewModel.CompleteRegistration();
                if (response.success)
                {
                    await InvitationViewModel.SaveCpv(response.id);
                    await InvitationViewModel.FillAssignProfileToOrganizationDto(response.id);
                    await InvitationViewModel.CreateCompanyProfile();
                    NavigationManager.NavigateTo("/successinvite", false);
                }
                // Processing is reset whether or not registration succeeded, but navigation
                // happens only on success.
                _processing = false;
            }
            else {
                // Validating on failure makes MudBlazor show the field errors to the user.
                await _form.Validate();
                StateHasChanged();
            }
        }
        private async Task CheckSuccess()
        {
            // Any single empty value, such as a blank Phone1, or an empty Rfxs list sets _success
            // to false without validating the form.
            if ( !string.IsNullOrEmpty( InvitationViewModel.OrganizationDto.TradingName) && !string.IsNullOrEmpty( InvitationViewModel.OrganizationDto.Name)
                && !string.IsNullOrEmpty( InvitationViewModel.OrganizationDto.RegistrationNumber) &&
                !string.IsNullOrEmpty( InvitationViewModel.OrganizationDto.Address.Phone1) 
                && !string.IsNullOrEmpty( InvitationViewModel.Admin.FirstName) && !string.IsNullOrEmpty( InvitationViewModel.Admin.LastName) 
                &&  !string.IsNullOrEmpty( InvitationViewModel.Admin.Email)
                && InvitationViewModel.SelectedCompanyProfile!=null && InvitationViewModel.OrganizationDto.Rfxs.Count()>0 && InvitationViewModel.SelectedCompanyProfile.ProfileCode != null)
            {if (_form == null)
                {
                    // When no form is bound yet, a new MudForm is created so that Validate can be
                    // called.
                    _form = new MudForm();
                }
                await _form.Validate();
                _success = _form.IsValid;
            }
            else
                _success = false; ;
        }


    }
}
