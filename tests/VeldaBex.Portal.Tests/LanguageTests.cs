/*
 * Checks that LanguageSelector applies the language saved in browser local storage at start-up,
 * and that picking another language switches the localizer's texts and writes the choice back to
 * local storage. Both steps go through stubbed JS interop calls.
 */
using System.Globalization;
using AKSoftware.Localization.MultiLanguages;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using VeldaBex.Portal.Shared;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class LanguageTests : PortalTestContext
{
    [Fact]
    public async Task The_stored_language_applies_and_a_new_choice_is_stored()
    {
        // The selector reads the "lang" key on start. Here it receives Greek, so the shared
        // ILanguageContainerService switches to el-GR.
        JSInterop.Setup<string>("localStorage.getItem", "lang").SetResult("el-GR");
        var localizer = Services.GetRequiredService<ILanguageContainerService>();

        var selector = Render(b =>
        {
            b.OpenComponent<MudPopoverProvider>(0);
            b.CloseComponent();
            b.OpenComponent<LanguageSelector>(1);
            b.AddAttribute(2, nameof(LanguageSelector.IsMainLayout), true);
            b.CloseComponent();
        });

        selector.WaitForAssertion(() => Assert.Equal("el-GR", localizer.CurrentCulture.Name));
        Assert.Equal("Αρχική", localizer.Keys["NavMenu:Home"]);

        // Raises the MudSelect's ValueChanged inside the renderer's dispatcher, as if the user had
        // picked English from the list.
        await selector.InvokeAsync(() => selector.FindComponent<MudSelect<string>>().Instance.ValueChanged.InvokeAsync("en-US"));

        Assert.Equal("Home", localizer.Keys["NavMenu:Home"]);
        // The new choice is saved under the same "lang" key that was read at start-up.
        Assert.Contains(JSInterop.Invocations["localStorage.setItem"], i => i.Arguments.SequenceEqual(new object[] { "lang", "en-US" }));
    }
}
