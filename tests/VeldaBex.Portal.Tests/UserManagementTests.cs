/*
 * Tests user administration through bUnit. It covers the staff users page with search, paging and
 * edits; the supplier users page, which is limited to one organization; and the IUserService rules
 * for changing a user's group. Pages are rendered as the Body of MainLayout, so the edit dialog
 * and warning pop-up they open are found in the same rendered tree. The helpers find inputs by
 * position and buttons by text, so reordering the page's fields changes which value each field
 * receives. Assertions read both the rendered rows and Store, showing that what is displayed was
 * saved and that a refused update leaves the stored user unchanged.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using SDK.Interfaces.User;
using VeldaBex.Common.Utilities.Enums;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Pages;
using VeldaBex.Portal.Pages.Supplier;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class UserManagementTests : PortalTestContext
{
    /// <summary>
    /// Wraps TPage in a RenderFragment given as the layout's Body, so FindComponent on the result
    /// reaches the page and anything it opens.
    /// </summary>
    private IRenderedComponent<MainLayout> RenderPage<TPage>() where TPage : IComponent =>
        Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => { b.OpenComponent<TPage>(0); b.CloseComponent(); })));

    /// <summary>
    /// Reduces each table row to its full text, so assertions can match any column.
    /// </summary>
    private static string[] Rows(IRenderedComponent<MainLayout> page) =>
        page.FindAll("tbody tr").Select(r => r.TextContent).ToArray();

    /// <summary>
    /// Every call sets all three fields, so a field left at its empty default clears an earlier
    /// filter; Single throws unless exactly one button contains Search.
    /// </summary>
    private static void Search(IRenderedComponent<MainLayout> page, string company = "", string name = "", string email = "")
    {
        var inputs = page.FindAll(".mud-grid input");
        inputs[0].Change(company);
        inputs[1].Change(name);
        inputs[2].Change(email);
        page.FindAll("button").Single(b => b.TextContent.Contains("Search")).Click();
    }

    /// <summary>Opens the edit dialog of the user, types with the given action and clicks Update.</summary>
    private static void EditAndUpdate(IRenderedComponent<MainLayout> page, string userName, Action<IRenderedComponent<UserEditComponent>> edit)
    {
        // Retried until the table has loaded; Single fails if userName appears in two rows, and
        // the first button in the matching row opens the edit dialog.
        page.WaitForAssertion(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains(userName)).QuerySelector("button")!.Click());
        // The dialog's inputs appear only after its data has loaded, so this wait must pass before
        // edit types into them.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindComponent<UserEditComponent>().FindAll("input")));
        var dialog = page.FindComponent<UserEditComponent>();
        edit(dialog);
        // Saving is asynchronous, so each caller checks the outcome with its own wait.
        dialog.FindAll("button").Single(b => b.TextContent.Contains("Update")).Click();
    }

    [Fact]
    public void Staff_search_users_by_company_name_email_and_status_and_page_through()
    {
        SignIn(1, "Anna Papadopoulou");
        var page = RenderPage<UsersPage>();
        // Staff see 12 users, ten per page.
        page.WaitForAssertion(() => Assert.Contains("1-10 of 12", page.Markup));

        // The second page holds the remaining two users.
        page.Find("button[aria-label='Next page']").Click();
        page.WaitForAssertion(() => Assert.Equal(2, Rows(page).Length));
        Assert.Contains("11-12 of 12", page.Markup);

        // A new search starts again at the first page.
        Search(page, company: "aegean");
        // Lowercase "aegean" matches the capitalised company name, so the company filter ignores
        // case; all three matches fit on one page.
        page.WaitForAssertion(() => Assert.Equal(3, Rows(page).Length));
        Assert.All(Rows(page), r => Assert.Contains("Aegean Supplies S.A.", r));

        Search(page, name: "konst");
        page.WaitForAssertion(() => Assert.Contains("maria.konstantinou", Assert.Single(Rows(page))));

        // An e-mail fragment matches two users.
        Search(page, email: "olympuslogistics");
        page.WaitForAssertion(() => Assert.Equal(2, Rows(page).Length));

        // A pending user is not active yet, so it is found among the inactive ones.
        page.InvokeAsync(() => page.FindComponent<MudSelect<int>>().Instance.ValueChanged.InvokeAsync((int)Enums.Status.Inactive));
        // The status is set by invoking the select's ValueChanged on the dispatcher rather than by
        // opening its list; the empty search then applies only the status filter.
        Search(page);
        page.WaitForAssertion(() => Assert.Equal(3, Rows(page).Length));
        Assert.Contains(Rows(page), r => r.Contains("giorgos") && r.Contains("Pending"));
    }

    [Fact]
    public async Task Editing_a_pending_user_saves_name_and_role_and_takes_it_off_the_pending_count()
    {
        SignIn(1, "Anna Papadopoulou");
        // Exactly one user is pending at the start: user 4, edited below.
        Assert.Equal(1, await Services.GetRequiredService<IUserService>().CountPendingUsersAsync());
        var page = RenderPage<UsersPage>();

        EditAndUpdate(page, "giorgos", dialog =>
        {
            // The first dialog input is the first name; the group is set through ValueChanged on
            // the select.
            dialog.Find("input").Change("Georgios");
            dialog.InvokeAsync(() => dialog.FindComponent<MudSelect<CustomerUserGroupDto>>().Instance.ValueChanged.InvokeAsync(new CustomerUserGroupDto { SystemCode = "AccessUser" }));
        });

        // Saving a pending user also makes it Active, with AccessUser shown as User, so the
        // pending count drops to zero.
        page.WaitForAssertion(() => Assert.Contains(Rows(page), r => r.Contains("Georgios") && r.Contains("User") && r.Contains("Active")));
        Assert.Equal(("Georgios", "AccessUser", "Active"), (Store.User(4).FirstName, Store.User(4).UserGroup, Store.User(4).Status));
        Assert.Equal(0, await Services.GetRequiredService<IUserService>().CountPendingUsersAsync());
    }

    [Fact]
    public void An_emptied_email_is_refused_and_nothing_is_saved()
    {
        SignIn(1, "Anna Papadopoulou");
        var page = RenderPage<UsersPage>();

        EditAndUpdate(page, "katerina", dialog =>
        {
            dialog.Find("input").Change("Kate");
            // Index 3 is the e-mail field; an empty e-mail makes the whole update fail, so the
            // first-name change is not stored either.
            dialog.FindAll("input")[3].Change("");
        });

        page.WaitForAssertion(() => Assert.Contains("The action failed. Please try again.", page.Markup));
        // After the failure, the edit dialog stays open.
        Assert.Single(page.FindComponents<UserEditComponent>());
        Assert.Equal(("Katerina", "katerina.ioannou@aegeansupplies.example"), (Store.User(17).FirstName, Store.User(17).Email));
    }

    [Fact]
    public async Task Making_a_colleague_administrator_signs_out_only_once_saved_and_a_retry_as_a_user_does_not()
    {
        SignIn(1, "Anna Papadopoulou");
        var page = RenderPage<UsersPage>();
        var navigation = Services.GetRequiredService<NavigationManager>();

        EditAndUpdate(page, "kostas", dialog =>
        {
            // The first attempt pairs an empty e-mail with AccessAdmin; before saving, this raises
            // a warning that the signed-in staff account will lose its administrator rights, and
            // the warning is confirmed with its primary button.
            dialog.FindAll("input")[3].Change("");
            dialog.InvokeAsync(() => dialog.FindComponent<MudSelect<CustomerUserGroupDto>>().Instance.ValueChanged.InvokeAsync(new CustomerUserGroupDto { SystemCode = "AccessAdmin" }));
        });
        page.WaitForAssertion(() => Assert.Contains("you will lose your administrator rights", page.FindComponent<WarningPopUpComponent>().Markup));
        page.FindComponent<WarningPopUpComponent>().FindComponent<PrimaryButton>().Find("button").Click();

        // The refused update keeps the dialog open and Anna signed in.
        page.WaitForAssertion(() => Assert.Contains("The action failed. Please try again.", page.Markup));
        // The update failed, so no logout navigation took place; sign-out follows only a
        // successful save.
        Assert.DoesNotContain("logout", navigation.Uri);

        var dialog = page.FindComponent<UserEditComponent>();
        // Retries in the same dialog with a valid e-mail and AccessUser; this raises no warning,
        // so Update saves directly.
        dialog.FindAll("input")[3].Change("kostas@veldabex.example");
        await dialog.InvokeAsync(() => dialog.FindComponent<MudSelect<CustomerUserGroupDto>>().Instance.ValueChanged.InvokeAsync(new CustomerUserGroupDto { SystemCode = "AccessUser" }));
        dialog.FindAll("button").Single(b => b.TextContent.Contains("Update")).Click();

        // After the save the dialog closes and the table reads the users again.
        page.WaitForAssertion(() => { Assert.Empty(page.FindAll(".mud-table-loading")); Assert.Contains(Rows(page), r => r.Contains("kostas@veldabex.example")); });
        // A user-level change does not sign anyone out; user 12 is stored without profile admin,
        // and user 1 keeps it.
        Assert.DoesNotContain("logout", navigation.Uri);
        Assert.Equal(("kostas@veldabex.example", "AccessUser", false), (Store.User(12).Email, Store.User(12).UserGroup, Store.User(12).IsProfileAdmin));
        Assert.True(Store.User(1).IsProfileAdmin);
    }

    [Fact]
    public async Task A_supplier_administrator_manages_only_the_users_of_its_own_organization()
    {
        // Signs in for organization 2, whose page lists only its own three users.
        SignIn(2, "Nikos Georgiou");
        var page = RenderPage<SupplierUsers>();

        page.WaitForAssertion(() => Assert.Equal(3, Rows(page).Length));
        Assert.All(Rows(page), r => Assert.Contains("Aegean Supplies S.A.", r));
        // The company-name field shows only when no organisation is in view.
        Assert.DoesNotContain("Company name", page.Find(".mud-grid").TextContent);

        var users = Services.GetRequiredService<IUserService>();
        // The service applies the same limit: a search with no filters counts three users, and
        // both update calls for user 13, who is outside this organization, return false and leave
        // the stored e-mail unchanged.
        Assert.Equal(3, (await users.SearchUsersAsync(new SearchUserDto())).TotalCount);
        Assert.False(await users.UpdateUserNewAsync(13, "AccessUser", new PatchUserDto { Email = "sofia@example.com" }));
        Assert.False(await users.SaveCustomerUserGroup(13, "AccessUser"));
        Assert.Equal("sofia.alexiou@hellenictech.example", Store.User(13).Email);
    }

    [Fact]
    public async Task A_new_company_administrator_takes_the_place_of_the_former_one()
    {
        SignIn(1, "Anna Papadopoulou");
        var users = Services.GetRequiredService<IUserService>();
        // Organization 2 offers only these two groups, so AccessAdmin is refused for its user 17.
        Assert.Equal(new[] { "ACL_CP_SHARING_ADMIN", "AccessUser" }, (await users.GetCustomerUserGroups(2)).Select(g => g.SystemCode));
        Assert.False(await users.SaveCustomerUserGroup(17, "AccessAdmin"));

        // Giving user 17 the sharing-admin group moves profile admin away from user 2, who falls
        // back to AccessUser; staff user 1 is not affected.
        Assert.True(await users.SaveCustomerUserGroup(17, "ACL_CP_SHARING_ADMIN"));

        Assert.True(Store.User(17).IsProfileAdmin);
        Assert.False(Store.User(2).IsProfileAdmin);
        Assert.Equal("AccessUser", Store.User(2).UserGroup);
        Assert.True(Store.User(1).IsProfileAdmin);
    }
}
