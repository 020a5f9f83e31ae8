#pragma warning disable 1591

namespace VeldaBex.Portal.Components.Company
{
    using AKSoftware.Localization.MultiLanguages;
    using AKSoftware.Localization.MultiLanguages.Blazor;
    using Application.ViewModels;
    using AutoMapper.Internal;
    using VeldaBex.Portal.Components.Buttons;
    using VeldaBex.Portal.Components.LoadingSpinner;
    using VeldaBex.PortalService.Dtos;
    using Microsoft.AspNetCore.Components;
    using MudBlazor;
    using MudBlazor.Extensions;

    /// <summary>
    /// Page component for user table interaction.
    /// </summary>
    public class UserTableMinimalUserDto : ComponentBase
    {

        /// <summary>
        /// Set by the user table component to its own view model, so this table reads the search
        /// results from the same object.
        /// </summary>
        [Parameter]
        public Application.ViewModels.UserPageViewModel.UserPageViewModel UserPageViewModel { get; set; }


        /// <summary>
        /// Initializes the component asynchronously with the current language configuration.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Registers this component with the localizer so its texts follow the current
            // language.
            localizer.InitLocalizedComponent(this);
            // Forces a render after localization is registered, even though nothing is awaited
            // first.
            StateHasChanged();
        }

        private async Task Edit(MinimalUserDto selectedUser)
        {

        
        }

        /// <summary>
        /// Service for displaying dialogs to the user.
        /// </summary>
        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject] private ILanguageContainerService localizer { get; set; }

    }
}
