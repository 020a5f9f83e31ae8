/*
 * Dialog body that shows caller-supplied text and offers a single button that dismisses the
 * cascaded MudBlazor dialog.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace VeldaBex.Portal.Components.PopUp
{
    public partial class InfoPopUpComponent : ComponentBase
    {
        #region Inject

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        #endregion

        #region Cascading Parameters
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }
        #endregion

        #region Parameters
        /// <summary>
        /// Dialog Content text.
        /// </summary>
        [Parameter]
        public string ContentText { get; set; }
        #endregion
        #region Events

        protected override void OnInitialized()
        {
            // Localization is hooked up before base initialization so the component's localized
            // text is ready from the first render.
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        } 
        #endregion

        #region Methods  

        #region Buttons
        /// <summary>
        /// Continue button event, closes the dialog.
        /// </summary>
        private void Continue()
        {
            // This closes through Cancel rather than Close, so whoever awaits the dialog's result
            // sees it as canceled, not as an Ok result.
            MudDialog.Cancel();
        }

        #endregion

        #endregion
    }
}
