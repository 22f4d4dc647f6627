/*
 * Drives the options menu: opening and leaving it, its submenus, the instruction pages and the
 * outside links. Each test opens the menu with MenuIcon and a 3 s wait. It then presses named
 * objects and checks camera height, positions, page state or the logged output.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheTopMenuOpensSubmenusAndGoesBack()
    {
        Gameplay gameplay = Play.Game();
        Play.Do("press MenuIcon", "wait 3");
        // Opening the menu raises the camera to y 450, checked to one decimal.
        Assert.Equal(450, Camera.main.transform.position.y, 1);
        Assert.True(gameplay.OptionsMenu);
        // Show prints lines as "name: text", so removing the "Text: " prefix from the first line
        // leaves the first text shown.
        Assert.Equal("INSTRUCTIONS", Play.Printed("show").First().Substring("Text: ".Length));
        // GameObject.Find returns only active objects, and a Unity null counts as false, so
        // AppleOnly is not active here.
        Assert.False(GameObject.Find("AppleOnly"));
        ButtonMenu menu = Play.Find<ButtonMenu>();
        Play.Do("press CreditsButton", "wait 1");
        // Credits is submenu 3; the other submenus must be hidden.
        Assert.True(menu.SubMenus[3].activeSelf);
        Assert.False(menu.SubMenus[0].activeSelf || menu.SubMenus[1].activeSelf);
        // The menu slides along −z by ScreenToWorldHelper.Width(6) to show the submenu, and going
        // back returns it to zero.
        Assert.Equal(-ScreenToWorldHelper.Width(6), menu.transform.localPosition.z, 2);
        Play.Do("press CreditsBack", "wait 1");
        Assert.Equal(Vector3.zero, menu.transform.localPosition);
        Play.Do("press BackButton", "wait 3");
        // Back returns the camera to y 0, ends the options menu and deactivates the menu object.
        Assert.Equal(0, Camera.main.transform.position.y, 1);
        Assert.False(gameplay.OptionsMenu);
        Assert.False(menu.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InstructionPagesTurnBySwipeWithTheirIndicators()
    {
        Play.Game();
        Play.Do("press MenuIcon", "wait 3", "press InstructionsButton", "wait 1");
        PageSlider pages = Play.Find<PageSlider>();
        ButtonFlash[] dots = pages.transform.FindChild("Indicators").GetComponentsInChildren<ButtonFlash>();
        Assert.Equal("Tilt your phone to steer. / Tap to swim down.", Play.Shown("Text"));
        // A swipe of −200 turns forward one page; the selected dot follows the page and the
        // previous dot goes back to Shown.
        Play.Do("swipe PageSlider -200", "wait 1");
        Assert.Equal(1, pages.currentPage);
        Assert.Equal(ButtonFlash.State.Selected, dots[1].MyState);
        Assert.Equal(ButtonFlash.State.Shown, dots[0].MyState);
        // From page 1, a forward swipe goes to page 2 and a back swipe returns to 1.
        Play.Do("swipe PageSlider -200", "wait 1", "swipe PageSlider 200", "wait 1");
        Assert.Equal(1, pages.currentPage);
        // Past the first page the slider only bounces.
        Play.Do("swipe PageSlider 200", "wait 1", "swipe PageSlider 200", "wait 1");
        Assert.Equal(0, pages.currentPage);
        Assert.Equal(ButtonFlash.State.Selected, dots[0].MyState);
        // A reset during a slide stops it and shows the first page again.
        Play.Do("swipe PageSlider -200", "wait 1", "swipe PageSlider -200", "wait 0.05");
        // Reset lands 0.05 s into the second slide; a second later the slider is on page 0 with
        // Page0 active.
        pages.Reset();
        Play.Do("wait 1");
        Assert.Equal(0, pages.currentPage);
        Assert.True(pages.transform.FindChild("Pages/Page0").gameObject.activeSelf);
    }

    [Fact]
    public void TheLinkButtonsOpenTheirAddressesFacebooksAppFirst()
    {
        Play.Game();
        Play.Do("press MenuIcon", "wait 3", "press GamesButton", "wait 0.2");
        // Each press writes an "open URL:" line to the output, which Logged searches.
        Assert.True(Play.Logged("open URL: market://search?q=pub:Example Studio"));
        Play.Do("press CreditsButton", "wait 1", "press FacebookButton", "wait 0.2");
        Assert.True(Play.Logged("open URL: fb://profile/1000000000000000"));
        // The app address is opened first; the web address for the same profile is logged only
        // after a further second.
        Assert.False(Play.Logged("open URL: http://www.facebook.com/1000000000000000"));
        Play.Do("wait 1");
        Assert.True(Play.Logged("open URL: http://www.facebook.com/1000000000000000"));
        foreach (string link in new[] { "TwitterButton", "YouTubeButton", "HomeButton", "SoundLicenseButton" })
            Play.Do("press " + link, "wait 0.2");
        // Only web addresses starting with http are kept, in press order, and each is mapped to
        // the first of the five site names it contains, so the check covers both which site each
        // button opened and the order.
        string[] opened = Engine.Output.Where(l => l.StartsWith("open URL: http")).ToArray();
        Assert.Equal(new[] { "facebook.com", "twitter.com", "youtube.com", "examplestudio.example", "creativecommons.org" },
            opened.Select(l => new[] { "facebook.com", "twitter.com", "youtube.com", "examplestudio.example", "creativecommons.org" }.First(l.Contains)).ToArray());
    }
}
