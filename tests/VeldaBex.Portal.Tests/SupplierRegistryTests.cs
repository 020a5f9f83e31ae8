/*
 * Drives the supplier-registry screens through bUnit: staff add suppliers to a registry in a
 * dialog, staff change a supplier's status in a pop-up, suppliers see their own status on the
 * registry cards, and open tenders are filtered by search fields. The registry tests build a page
 * view model over the registered ISupplierRegistriesService. They show MudBlazor dialogs through
 * IDialogService inside a rendered providers host, then check both the markup and the model's
 * lists. The due-date checks rely on the selected registry being valid for 12 months.
 */
using Application.ViewModels.SupplierRegistries;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using SDK.Interfaces.SupplierRegistries;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Helpers;
using VeldaBex.Portal.Pages;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class SupplierRegistryTests : PortalTestContext
{
    /// <summary>
    /// Code of the registry that every model-based test selects; the seeded registries must contain
    /// exactly one entry with this code.
    /// </summary>
    private static readonly Guid ItEquipment = Guid.Parse("5b2f8e1a-3c4d-4e6f-9a0b-1c2d3e4f5a61");

    /// <summary>
    /// An empty IConfiguration lets components that inject configuration be built; with no sources,
    /// every key reads as missing.
    /// </summary>
    public SupplierRegistryTests() => Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());

    /// <summary>
    /// InitializeModel must run first because SelectRegistry picks from the list it loads; Single
    /// throws if the fixed code is missing or appears twice.
    /// </summary>
    private async Task<SupplierRegistryPageViewModel> ItEquipmentModel()
    {
        var model = new SupplierRegistryPageViewModel(Services.GetRequiredService<ISupplierRegistriesService>());
        await model.InitializeModel();
        await model.SelectRegistry(model.SupplierRegistries.Single(r => r.SupplierRegistryCode == ItEquipment));
        return model;
    }

    [Fact]
    public async Task Staff_register_two_suppliers_from_today_for_the_registry_months()
    {
        SignIn(1, "Anna Papadopoulou");
        var model = await ItEquipmentModel();
        // The empty body renders only the providers, giving the dialogs shown below a place to
        // render; ShowAsync runs through cut.InvokeAsync so it executes on the renderer's
        // dispatcher.
        var cut = RenderWithProviders(_ => { });
        await cut.InvokeAsync(() => Services.GetRequiredService<IDialogService>()
            .ShowAsync<AddSuppliersToRegistriesComponent>("", new DialogParameters { ["SupplierRegistryPageViewModel"] = model }));

        // The dialog opens asynchronously, so the Search click is retried until the button exists;
        // the search is expected to list three selectable rows.
        cut.WaitForAssertion(() => cut.Find(".mud-dialog button:contains('Search')").Click());
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".mud-dialog tbody .mud-checkbox input").Count));
        // Ticks the first two of the three rows, then confirms with the first action button.
        cut.FindAll(".mud-dialog tbody .mud-checkbox input")[0].Change(true);
        cut.FindAll(".mud-dialog tbody .mud-checkbox input")[1].Change(true);
        cut.Find(".mud-dialog-actions button").Click();

        // The add is complete only when the model holds both suppliers and no dialog remains in
        // the markup.
        cut.WaitForAssertion(() => { Assert.Equal(2, model.RegisteredSuppliers.Count); Assert.Empty(cut.FindAll(".mud-dialog")); });
        // Each new entry is Waiting, started today, and due exactly 12 months after its start; for
        // example, a start today gives a due date on the same day one year on.
        Assert.All(model.RegisteredSuppliers, s =>
        {
            Assert.Equal("Waiting", s.Status);
            Assert.Equal(DateTime.Today, s.RegistrationStarted!.Value.Date);
            Assert.Equal(s.RegistrationStarted.Value.AddMonths(12), s.RegistrationDueDate);
        });
    }

    [Fact]
    public async Task A_rejection_keeps_its_reason_and_an_approval_without_dates_runs_the_registry_months()
    {
        SignIn(1, "Anna Papadopoulou");
        var model = await ItEquipmentModel();
        // Seeds supplier 2 with a period that started two years ago and ended one year ago;
        // SelectRegistry reloads RegisteredSuppliers so that index 0 is this entry.
        await Services.GetRequiredService<ISupplierRegistriesService>().RegisterSuppliersAsync(ItEquipment, new() { 2 }, DateTime.Today.AddYears(-2), DateTime.Today.AddYears(-1));
        await model.SelectRegistry(model.SelectedSupplierRegistry!);
        var cut = RenderWithProviders(_ => { });

        // Opens the status pop-up with a 12-month validity, types the reason, clicks the second
        // action button, and passes the dialog's output to UpdateStatus; awaiting dialog.Result
        // also proves the dialog closed.
        async Task<RegisterStatusPopUpHelperClass?> Confirm(string status, string reason)
        {
            IDialogReference dialog = null!;
            await cut.InvokeAsync(async () => dialog = await Services.GetRequiredService<IDialogService>().ShowAsync<RegistryStatusUpdatePopUpComponent>("", new DialogParameters
            {
                ["SelectedStatus"] = status, ["SelectedStatusString"] = status, ["SelectedSupplierRegistryValidForMonths"] = 12,
            }));
            cut.WaitForAssertion(() => cut.Find(".mud-dialog textarea").Change(reason));
            cut.FindAll(".mud-dialog-actions button")[1].Click();
            var output = (RegisterStatusPopUpHelperClass?)(await dialog.Result)!.Data;
            await model.UpdateStatus(model.RegisteredSuppliers[0], status, output!.ReasonText, output.RegistrationStarted, output.RegistrationDueDate);
            return output;
        }

        var rejected = await Confirm("Rejected", "Missing ISO certificate");
        // A rejection returns no start date, and UpdateStatus then keeps the old due date of one
        // year ago rather than moving it.
        Assert.Null(rejected!.RegistrationStarted);
        Assert.Equal(("Rejected", "Missing ISO certificate"), (model.RegisteredSuppliers[0].Status, model.RegisteredSuppliers[0].Reason));
        Assert.Equal(DateTime.Today.AddYears(-1), model.RegisteredSuppliers[0].RegistrationDueDate);

        // An approval with an empty reason and no chosen dates still returns a start, and the due
        // date becomes that start plus the 12 months passed in.
        var approved = await Confirm("Approved", "");
        Assert.Equal(approved!.RegistrationStarted!.Value.AddMonths(12), model.RegisteredSuppliers[0].RegistrationDueDate);
        Assert.Equal("Approved", model.RegisteredSuppliers[0].Status);
    }

    [Fact]
    public void Suppliers_see_their_own_status_on_the_registry_cards()
    {
        // Adds an approved entry for organization 2 directly to the store, so the supplier sees a
        // status without any staff step.
        Store.RegistryEntries.Add(new PortalService.RegistryEntry { SupplierRegistryCode = ItEquipment, OrganizationId = 2, Status = "Approved" });
        SignIn(2, "Nikos Georgiou");

        var cut = Render<SupplierRegistries>();

        // The first card shows the stored status; the second card, with no entry for this
        // organization, reads Not registered.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Status: Approved", "Status: Not registered" }, cut.FindAll(".registry-status").Select(e => e.TextContent)));
    }

    [Fact]
    public void Open_tenders_are_filtered_by_the_search_fields()
    {
        // No sign-in is needed here; three tenders are listed before any filter.
        var cut = Render<OpenTenders>();
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));

        // The first input filters on title text; after it is cleared, the sixth input alone
        // matches two tenders.
        cut.FindAll("input")[0].Change("laptop");
        cut.Find("button").Click();
        cut.WaitForAssertion(() => Assert.Equal("Supply of laptops", cut.Find("tbody tr td").TextContent));

        cut.FindAll("input")[0].Change("");
        cut.FindAll("input")[5].Change("302");
        cut.Find("button").Click();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
    }
}
