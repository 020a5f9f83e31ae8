using Application.Services.Common;
using Microsoft.AspNetCore.Components;
using SDK.Interfaces.Customer;

namespace VeldaBex.Portal.Helpers
{
    /// <summary>
    /// Base of the components that depend on the customer's modules. The flags are loaded before
    /// the component's own lifecycle runs, so subclasses can read them without calling base.
    /// </summary>
    public class MyModulesComponentBase : ComponentBase
    {
        [Inject] private ICustomerService CustomerService { get; set; }
        [Inject] private ApiOptions ApiOptions { get; set; }
        [Inject] private NavigationManager ModulesNavigationManager { get; set; }

        private List<string>? _modules;

        /// <summary>True when the customer has the supplier registries module.</summary>
        protected bool showRegistry;

        /// <summary>True when the customer has the questionnaire builder module.</summary>
        protected bool showQuestionnaireCreation;

        /// <summary>
        /// Specifies the required module for the component or website; a customer without it is
        /// sent to the dashboard. Empty means no module is required.
        /// </summary>
        protected virtual string GetRequiredModule() => string.Empty;

        protected bool ShowRegistry() => showRegistry;

        public override async Task SetParametersAsync(ParameterView parameters)
        {
            parameters.SetParameterProperties(this);
            if (_modules is null)
            {
                _modules = (await CustomerService.GetCustomerAsync(ApiOptions.xTenant))?.Modules ?? new();
                showRegistry = _modules.Contains("SupplierRegistriesModule");
                showQuestionnaireCreation = _modules.Contains("QuestionnaireBuilderModule");
                var requiredModule = GetRequiredModule();
                if (!string.IsNullOrEmpty(requiredModule) && !_modules.Contains(requiredModule))
                {
                    ModulesNavigationManager.NavigateTo("/dashboard");
                    return;
                }
            }
            await base.SetParametersAsync(ParameterView.Empty);
        }
    }
}
