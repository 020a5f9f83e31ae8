/*
 * Holds only the RegistrationViewModel parameter the parent supplies; nothing here changes or
 * validates it.
 */
using VeldaBex.Common.Utilities.Enums;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization
{
    public partial class Summarize
    {
        [Parameter]
        public RegistrationViewModel RegistrationViewModel { get; set; }
    }
}
