/*
 * Reads settings labelled "dias" from Azure App Configuration through a client built from the
 * stored connection string, then returns the "envName" value of the WebAssembly host
 * configuration.
 */
using Azure.Data.AppConfiguration;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace VeldaBex.Portal
{
    public class AzureSettingsConfigurationHelper
    {
        private readonly WebAssemblyHostConfiguration _configuration;
        private string _connectionString = "";
        public AzureSettingsConfigurationHelper(WebAssemblyHostConfiguration configuration, string connectionString)
        {
            _configuration = configuration;
            _connectionString = connectionString;
            
        }
        
        /// <summary>
        /// The returned value comes from the host configuration after the settings have been
        /// enumerated, and is null when "envName" is not set.
        /// </summary>
        public async Task<string> AddAzureAppConfigurationAsync()
        {
            SettingSelector settingSelector = new SettingSelector() { LabelFilter = "dias" };
            var client = new ConfigurationClient(_connectionString);
            
            await foreach (ConfigurationSetting setting in client.GetConfigurationSettingsAsync(settingSelector))
            {
            }

            return await Task.FromResult<string>(_configuration["envName"]);
        }


    }
}
