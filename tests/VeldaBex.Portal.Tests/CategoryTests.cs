/*
 * Drives the two staff category pages and the CPV pages through bUnit, and checks results both in
 * the rendered markup and in the shared Store that the fake back end reads and writes. Each page
 * renders as the Body of MainLayout, so queries search the whole layout and not only the page. The
 * two category pages share one set of theory tests. Stored and SelectedIsSaved switch on the page
 * type to read the matching Store list or MudTable. Every test signs a user in before rendering,
 * because the page loads that user's data. Clicks and checks are wrapped in WaitForAssertion,
 * because loads and saves finish asynchronously and re-render the page.
 */
using AutoMapper;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using VeldaBex.Portal.Components.Card;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Pages;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Xunit;

namespace VeldaBex.Portal.Tests;

/// <summary>The staff's scoring and supplier categories, a supplier's CPV codes and the CPV tree of the signed-in user's organisation.</summary>
public class CategoryTests : PortalTestContext
{
    /// <summary>
    /// Registers what the portal's host would otherwise supply: an empty IConfiguration, so every
    /// setting lookup finds no key, and the AutoMapper profiles scanned from the assembly that
    /// holds App.
    /// </summary>
    public CategoryTests()
    {
        // The browser host provides IConfiguration to the portal; Program.cs adds AutoMapper.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        Services.AddAutoMapper(typeof(App).Assembly);
    }

    /// <summary>
    /// Opens the page through OpenComponent with a runtime Type, so the page chosen by an
    /// InlineData argument can be rendered. The layout is returned so that menus and forms around
    /// the page can be queried too.
    /// </summary>
    private IRenderedComponent<MainLayout> RenderPage(Type page) =>
        Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => { b.OpenComponent(0, page); b.CloseComponent(); })));

    /// <summary>The stored titles per category, "en/el", of the page's kind.</summary>
    private string[] Stored(Type page) => page == typeof(ScoringCategories)
        ? Store.ScoringCategories.Select(c => string.Join("/", c.ScoringCategoryLocalizations.OrderByDescending(l => l.LanguageCode).Select(l => l.Description))).ToArray()
        : Store.SupplierCategories.Select(c => string.Join("/", c.CustomersCategoryLocalizations.OrderByDescending(l => l.LanguageCode).Select(l => l.Description))).ToArray();

    /// <summary>Whether the page's selected row carries its code, as it does once its Save's answer is back.</summary>
    private static bool SelectedIsSaved(IRenderedComponent<MainLayout> layout, Type page) => page == typeof(ScoringCategories)
        ? layout.FindComponent<MudTable<ScoringCategoryDto>>().Instance.SelectedItem.ScoringCategoryCode != Guid.Empty
        : layout.FindComponent<MudTable<CustomersCategoryDto>>().Instance.SelectedItem.CustomerCategoryCode is { } code && code != Guid.Empty;

    /// <summary>
    /// Clicks the first button whose trimmed text equals the given text exactly. First throws while
    /// no such button has rendered, and that throw makes WaitForAssertion retry until one appears.
    /// </summary>
    private static void Click(IRenderedComponent<MainLayout> layout, string text) =>
        layout.WaitForAssertion(() => layout.FindAll("button").First(b => b.TextContent.Trim() == text).Click());

    /// <summary>Adds a category with the English title typed in the form and the Greek one in the translations.</summary>
    private static void AddAndSave(IRenderedComponent<MainLayout> layout, string english, string greek)
    {
        Click(layout, "Add");
        // Add inserts a new row, so the three existing categories become four. Waiting for that
        // row makes sure the form is bound to the new category before anything is typed.
        layout.WaitForAssertion(() => Assert.Equal(4, layout.FindAll("tbody tr").Count));
        // An empty English title leaves the field untouched, which lets the refusal test save a
        // category that has only a Greek title.
        if (english != "") layout.FindAll(".mud-grid input")[0].Input(english);
        // The translations sit in a collapsed expansion panel. Its header is clicked first, and
        // the next wait retries until the panel's input exists.
        layout.Find(".mud-expand-panel-header").Click();
        layout.WaitForAssertion(() => layout.Find(".mud-expand-panel input").Input(greek));
        Click(layout, "Save");
    }

    /// <summary>
    /// Runs once for each category page, since both are expected to add, update and delete in the
    /// same way.
    /// </summary>
    [Theory]
    [InlineData(typeof(ScoringCategories))]
    [InlineData(typeof(SupplierCaterories))]
    public void Staff_create_edit_and_delete_a_category_in_Greek_and_English(Type page)
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage(page);
        // The initial load shows three categories before anything is added.
        layout.WaitForAssertion(() => Assert.Equal(3, layout.FindAll("tbody tr").Count));

        AddAndSave(layout, "Sustainability", "Βιωσιμότητα");
        // Stored joins titles as English/Greek because it orders localizations by language code
        // descending, so "en" comes before "el". SelectedIsSaved confirms that Save's answer gave
        // the selected row its code, which the second Save needs in order to update rather than
        // insert.
        layout.WaitForAssertion(() => { Assert.Contains("Sustainability/Βιωσιμότητα", Stored(page)); Assert.True(SelectedIsSaved(layout, page)); });

        // Save again updates the same category instead of creating a second one.
        layout.FindAll(".mud-grid input")[0].Input("Sustainability and ESG");
        Click(layout, "Save");
        // Four stored categories, not five, shows that the second Save updated the same category.
        // The Greek title is unchanged by the edit of the English one.
        layout.WaitForAssertion(() => { Assert.Equal(4, Stored(page).Length); Assert.Contains("Sustainability and ESG/Βιωσιμότητα", Stored(page)); });

        Click(layout, "Remove");
        // Remove opens the delete confirmation, and its last button is the one that confirms.
        layout.WaitForAssertion(() => layout.FindComponent<DeletePopUpComponentVer2>().FindAll("button").Last().Click());
        // The Store and the table are each checked in their own wait, because the row leaves the
        // table on its own render after the delete.
        layout.WaitForAssertion(() => Assert.DoesNotContain(Stored(page), s => s.StartsWith("Sustainability")));
        layout.WaitForAssertion(() => Assert.Equal(3, layout.FindAll("tbody tr").Count));
    }

    [Theory]
    [InlineData(typeof(ScoringCategories))]
    [InlineData(typeof(SupplierCaterories))]
    public void A_category_without_an_English_title_is_refused_and_its_row_says_so(Type page)
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage(page);
        layout.WaitForAssertion(() => Assert.Equal(3, layout.FindAll("tbody tr").Count));

        // Saves a new category whose English field is left empty and whose only title is Greek.
        AddAndSave(layout, "", "Μόνο ελληνικά");
        // Clicking the first row moves the selection off the refused row before that row's text is
        // read.
        layout.WaitForAssertion(() => layout.FindAll("tbody tr")[0].Click());
        // The fourth row is the refused one. It shows the placeholder because it has no English
        // title, and the Store still holds only the three original categories.
        layout.WaitForAssertion(() => Assert.Equal("No title in this language", layout.FindAll("tbody tr")[3].TextContent.Trim()));
        Assert.Equal(3, Stored(page).Length);
    }

    /// <summary>The title field of the categories form, before the help notes and translations.</summary>
    private static AngleSharp.Dom.IElement TitleField(IRenderedComponent<MainLayout> layout) => layout.FindAll(".mud-grid input")[0];

    [Theory]
    [InlineData(typeof(ScoringCategories))]
    [InlineData(typeof(SupplierCaterories))]
    public void An_English_title_typed_for_a_category_that_has_only_a_Greek_one_is_saved(Type page)
    {
        // A category with only an "el" localization is added to the Store before the page loads,
        // so it renders as the fourth row. The supplier variant also marks that localization
        // active.
        var code = Guid.NewGuid();
        if (page == typeof(ScoringCategories))
            Store.ScoringCategories.Add(new ScoringCategoryDto { ScoringCategoryCode = code, ScoringCategoryLocalizations = new() { new() { LanguageCode = "el", Description = "Συσκευασία" } } });
        else
            Store.SupplierCategories.Add(new CustomersCategoryDto { CustomerCategoryCode = code, CustomersCategoryLocalizations = new() { new() { LanguageCode = "el", Description = "Συσκευασία", IsActive = true } } });
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage(page);
        layout.WaitForAssertion(() => Assert.Equal(4, layout.FindAll("tbody tr").Count));

        // Waiting until the table's SelectedItem carries the new code makes sure the form edits
        // that category before the title is typed into it.
        layout.FindAll("tbody tr")[3].Click();
        layout.WaitForAssertion(() => Assert.Equal(code, page == typeof(ScoringCategories)
            ? layout.FindComponent<MudTable<ScoringCategoryDto>>().Instance.SelectedItem.ScoringCategoryCode
            : layout.FindComponent<MudTable<CustomersCategoryDto>>().Instance.SelectedItem.CustomerCategoryCode));
        TitleField(layout).Input("Packaging");
        Click(layout, "Save");
        // An English/Greek pair shows that Save added an "en" localization beside the existing
        // Greek one rather than replacing it.
        layout.WaitForAssertion(() => Assert.Contains("Packaging/Συσκευασία", Stored(page)));
    }

    [Fact]
    public void A_supplier_category_removed_before_it_was_saved_leaves_the_form_and_is_not_saved()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage(typeof(SupplierCaterories));
        layout.WaitForAssertion(() => Assert.Equal(3, layout.FindAll("tbody tr").Count));
        // A new category is added and given a title, but it is never saved.
        Click(layout, "Add");
        layout.WaitForAssertion(() => Assert.Equal(4, layout.FindAll("tbody tr").Count));
        TitleField(layout).Input("Packaging");

        // Remove on the unsaved row is not confirmed through any prompt here. The table still
        // drops back to three rows, and the form returns to the first category.
        Click(layout, "Remove");
        // The first text field showing the first category's title proves that the form has left
        // the removed row.
        layout.WaitForAssertion(() => { Assert.Equal(3, layout.FindAll("tbody tr").Count); Assert.Equal("Raw materials", layout.FindComponents<MudTextField<string>>()[0].Instance.Value); });
        // Save now edits the first category, the one the form shows.
        TitleField(layout).Input("Raw materials and metals");
        Click(layout, "Save");
        // The edit lands on the existing category and the count stays at three, so the removed
        // draft never reached the Store.
        layout.WaitForAssertion(() => Assert.Contains("Raw materials and metals/Πρώτες ύλες", Stored(typeof(SupplierCaterories))));
        Assert.Equal(3, Stored(typeof(SupplierCaterories)).Length);
    }

    [Fact]
    public void A_supplier_adds_two_codes_of_a_division_and_removes_one()
    {
        // The signed-in user is a supplier of organisation 2. Codes reads that organisation's
        // stored CPV codes in ordinal order.
        SignIn(2, "Nikos Georgiou");
        var layout = RenderPage(typeof(Cpv));
        Click(layout, "Edit CPV categories");
        // The dialog's grid items are the divisions. The one chosen holds two codes, each with its
        // own checkbox.
        layout.WaitForAssertion(() => layout.FindAll(".mud-dialog .mud-grid-item").First(i => i.TextContent.Contains("IT services")).Click());
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindAll(".mud-dialog tbody tr input[type=checkbox]").Count));
        // The checkboxes are searched again on every pass because ticking one re-renders the rows.
        foreach (var i in new[] { 0, 1 }) layout.FindAll(".mud-dialog tbody tr input[type=checkbox]")[i].Change(true);
        Click(layout, "Continue");
        // The picked codes reach the Store only after both Continue and Save.
        Click(layout, "Save");
        string[] Codes() => Store.OrganizationCpvs.Where(o => o.OrganizationId == 2).Select(o => o.CpvCode).Order().ToArray();
        // The list holds the code the organisation already had plus the two picked ones.
        layout.WaitForAssertion(() => Assert.Equal(new[] { "44100000-1", "72200000-7", "72500000-0" }, Codes()));

        // Opens the row menu of one added code through the row's button, then picks the last menu
        // entry whose text contains Remove.
        layout.WaitForAssertion(() => layout.FindAll("tbody tr").Single(r => r.TextContent.Contains("72200000-7")).QuerySelector("button")!.Click());
        layout.WaitForAssertion(() => layout.FindAll(".mud-menu-item, .mud-list-item").Last(i => i.TextContent.Contains("Remove")).Click());
        // Only that code leaves the Store, and the table drops to the two codes that remain.
        layout.WaitForAssertion(() => Assert.Equal(new[] { "44100000-1", "72500000-0" }, Codes()));
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindAll("tbody tr").Count));
    }

    /// <summary>The badge of each group card; Works has none checked and shows no badge.</summary>
    private Dictionary<string, string> Counts()
    {
        // Renders the CPV group page on its own, without the layout.
        var page = Render<CategoryCPV>();
        var counts = new Dictionary<string, string>();
        page.WaitForAssertion(() =>
        {
            // Waiting for three cards makes sure the groups have loaded before their badges are
            // read.
            Assert.Equal(3, page.FindComponents<Card>().Count);
            // A badge counts as hidden only when its style is exactly display:none. A card with no
            // visible badge maps to an empty string, so an absent badge and a count can sit in one
            // dictionary.
            foreach (var card in page.FindComponents<Card>())
                counts[card.Instance.ContentText] = card.FindAll(".mud-badge").FirstOrDefault(b => b.GetAttribute("style") is not "display:none")?.TextContent.Trim() ?? "";
        });
        return counts;
    }

    [Fact]
    public void The_CPV_tree_of_the_users_organization_counts_checked_nodes_per_group_nested_ones_included()
    {
        SignIn(1, "Anna Papadopoulou");
        // Supplies: the checked divisions 30 and 44, 30200000 under 30 and 30213000 under it, and
        // 03100000 directly under the unchecked division 03.
        Assert.Equal(new Dictionary<string, string> { ["Supplies"] = "5", ["Services"] = "1", ["Works"] = "" }, Counts());

        // Opening Supplies ticks the held divisions 30 and 44, not division 09, which is not held.
        var page = Render<CategoryCPV>();
        // A fresh render is used because Counts rendered its own copy of the page.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindComponents<Card>().Count));
        page.FindAll(".mud-grid-item").First(i => i.TextContent.Contains("Supplies")).Click();
        page.WaitForAssertion(() =>
        {
            // A node counts as ticked when its input reports aria-checked true, and it is named by
            // its trimmed text.
            var ticked = page.FindAll(".mud-treeview-item-content").Where(i => i.QuerySelector("input")?.GetAttribute("aria-checked") == "true").Select(i => i.TextContent.Trim()).ToList();
            Assert.Contains("Office and computing machinery, equipment and supplies", ticked);
            Assert.Contains("Construction structures and materials", ticked);
            Assert.DoesNotContain("Petroleum products, fuel, electricity and other sources of energy", ticked);
        });
    }

    [Fact]
    public void A_supplier_sees_the_CPV_tree_of_its_own_organization()
    {
        SignIn(2, "Nikos Georgiou");
        // Aegean Supplies holds 44100000; with its division 44 held too, both count under Supplies.
        Store.OrganizationCpvs.Add(new(2, "44000000-0"));
        Assert.Equal(new Dictionary<string, string> { ["Supplies"] = "2", ["Services"] = "", ["Works"] = "" }, Counts());
    }

    [Fact]
    public void A_checked_code_below_an_unchecked_one_is_not_counted()
    {
        SignIn(1, "Anna Papadopoulou");
        // Removing 30200000 also stops its checked child 30213000 from counting, so Supplies falls
        // from five to three: divisions 30 and 44, and 03100000.
        Store.OrganizationCpvs.RemoveAll(o => o.OrganizationId == 1 && o.CpvCode == "30200000-1");
        Assert.Equal("3", Counts()["Supplies"]);
    }
}
