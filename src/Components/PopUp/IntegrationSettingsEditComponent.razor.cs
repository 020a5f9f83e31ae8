/*
 * Dialog body for editing one integration setting: the caller passes the setting in, the markup
 * edits it, and Edit sends it to the integration service. A successful update closes the dialog
 * with an Ok result carrying that same setting object. Cancel closes it as canceled, and a false
 * return from the service leaves the dialog open for another try.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using SDK.Interfaces.Integration;

namespace VeldaBex.Portal.Components.PopUp
{
    public partial class IntegrationSettingsEditComponent : ComponentBase
    {
        #region Inject
        [Inject]
        private ILanguageContainerService localizer { get; set; }
        [Inject]
        private IIntegrationService IntegrationService { get; set; }
        #endregion

        #region Cascading Parameters
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }
        #endregion

        #region Parameters

        [Parameter]
        public IntegrationSettingDto SelectedIntegrationSetting { get; set; }
        #endregion

        #region Events
        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }
        #endregion

        #region Methods

        #region Buttons   
        public void Cancel()
        {
            MudDialog.Cancel();
        }
        /// <summary>Saves the setting; the dialog stays open when the save fails.</summary>
        public async Task Edit()
        {
            // Passing CancellationToken.None means the update cannot be aborted from here, even if
            // the dialog is dismissed while the call is pending.
            if (await IntegrationService.UpdateIntegrationSettingAsync(SelectedIntegrationSetting, CancellationToken.None))
            {
                MudDialog.Close(DialogResult.Ok(SelectedIntegrationSetting));
            }
        }
        #endregion
        #endregion
    }
}
