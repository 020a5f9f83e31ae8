/*
 * Lists supplier registries, tracks the selected one with its registered suppliers, and registers
 * suppliers or changes their status through ISupplierRegistriesService. SelectRegistry sets the
 * selection and reloads the suppliers. RegisterSuppliers and UpdateStatus act on the selected
 * registry's code, then call SelectRegistry so RegisteredSuppliers reflects the server's state.
 * Both do nothing while no registry is selected.
 */
using SDK.Interfaces.SupplierRegistries;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.SupplierRegistries;

/// <summary>The supplier registries and the suppliers registered in the selected one.</summary>
public class SupplierRegistryPageViewModel
{
    private readonly ISupplierRegistriesService _supplierRegistriesService;

    public SupplierRegistryPageViewModel(ISupplierRegistriesService supplierRegistriesService)
        => _supplierRegistriesService = supplierRegistriesService;

    public List<SupplierRegistryDto> SupplierRegistries { get; set; } = new();
    public SupplierRegistryDto? SelectedSupplierRegistry { get; set; }
    public List<RegisteredSupplierDto> RegisteredSuppliers { get; set; } = new();
    /// <summary>
    /// Optional overrides for RegisterSuppliers; when null, the start becomes the current local
    /// time and the due date is derived from the registry's ValidForMonths.
    /// </summary>
    public DateTime? RegistrationStarted { get; set; }
    public DateTime? RegistrationDueDate { get; set; }

    public async Task InitializeModel()
        => SupplierRegistries = await _supplierRegistriesService.GetSupplierRegistriesAsync();

    public async Task SelectRegistry(SupplierRegistryDto registry)
    {
        SelectedSupplierRegistry = registry;
        RegisteredSuppliers = await _supplierRegistriesService.GetRegisteredSuppliersAsync(registry.SupplierRegistryCode);
    }

    /// <summary>Registers the suppliers in the selected registry: without dates from now until the registry's months later.</summary>
    public async Task RegisterSuppliers(List<ViewOrganizationDto> suppliers)
    {
        if (SelectedSupplierRegistry is null) return;
        var start = RegistrationStarted ?? DateTime.Now;
        // The due date counts from the chosen start, not from now: with ValidForMonths 12 and a
        // user-set start, due is twelve months after that start. AddMonths keeps the day where it
        // can, so a start on the 31st plus one month lands on a shorter month's last day.
        var due = RegistrationDueDate ?? start.AddMonths(SelectedSupplierRegistry.ValidForMonths);
        await _supplierRegistriesService.RegisterSuppliersAsync(SelectedSupplierRegistry.SupplierRegistryCode, suppliers.Select(s => s.Id).ToList(), start, due);
        await SelectRegistry(SelectedSupplierRegistry);
    }

    /// <summary>Changes the supplier's status with its reason and dates, then reloads the registry's suppliers.</summary>
    public async Task<bool> UpdateStatus(RegisteredSupplierDto supplier, string status, string reason, DateTime? start, DateTime? due)
    {
        if (SelectedSupplierRegistry is null) return false;
        var updated = await _supplierRegistriesService.UpdateRegisteredSupplierStatusAsync(SelectedSupplierRegistry.SupplierRegistryCode, supplier.OrganizationId,
            new RegistryStatusUpdateDto { Status = status, Reason = reason, RegistrationStarted = start, RegistrationDueDate = due });
        // The reload runs whether or not the update succeeded; the service's result is returned
        // only afterwards.
        await SelectRegistry(SelectedSupplierRegistry);
        return updated;
    }
}
