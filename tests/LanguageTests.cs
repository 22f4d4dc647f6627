/*
 * Checks choosing a language, detecting one on first start, completeness of the translations, and
 * the Russian coin plurals. The choice is stored as the LanguagePref integer. Setting a language
 * writes each message's text to a string preference under the message's name, which the
 * completeness test reads back.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void ChoosingALanguageSavesItAndReloadsTheSceneInIt()
    {
        Play.Game();
        // The menu needs 3 s to open and the language list 1 s; Language2 is German, which is
        // stored as 2.
        Play.Do("press MenuIcon", "wait 3", "press LanguageButton", "wait 1", "press Language2", "wait 0.6");
        Assert.Equal(2, PlayerPrefs.GetInt("LanguagePref"));
        Assert.Equal(SystemLanguage.German, Play.Find<LanguageManager>().CurrentLanguage);
        // The scene reloads in the chosen language, and 3 s later the menu titles show German.
        Play.Do("wait 3");
        Assert.Equal("REKORD", Play.Shown("MenuHighScoreTitle"));
        Assert.Equal("MÜNZEN", Play.Shown("MenuCoinsTitle"));
    }

    [Fact]
    public void AFirstStartComesUpInThePhonesLanguage()
    {
        Play.Game("--language", "German");
        Assert.Equal(2, PlayerPrefs.GetInt("LanguagePref"));
        Assert.Equal("REKORD", Play.Shown("MenuHighScoreTitle"));
        // German is shown in the MoonFlowerBold font.
        Assert.Equal("MoonFlowerBold", Play.Find<LanguageManager>().CurrentFont.name);
    }

    [Fact]
    public void EveryLanguageHasEveryText()
    {
        Play.Game();
        LanguageManager manager = Play.Find<LanguageManager>();
        foreach (LanguageButton button in Object.FindObjectsOfType<LanguageButton>())
        {
            // SetLanguage is called directly for each button; "No translation" in any message's
            // preference counts as a gap, and the font must match the button's MyFontName.
            manager.SetLanguage(button);
            foreach (LanguageItem.Message id in System.Enum.GetValues(typeof(LanguageItem.Message)))
                if (id != LanguageItem.Message.none)
                    Assert.NotEqual("No translation", PlayerPrefs.GetString(id.ToString()));
            Assert.Equal(button.MyFontName.ToString(), manager.CurrentFont.name);
        }
    }

    /// <summary>
    /// The rows follow the Russian plural rule: 1 and 21 take the singular, 3 and 42 the few-form,
    /// and 5, 20, 11, 112 and 14 the many-form, so 11 to 14 do not follow their last digit.
    /// </summary>
    [Theory]
    [InlineData(1, "МОНЕТУ", "МОНЕТА")]
    [InlineData(21, "МОНЕТУ", "МОНЕТА")]
    [InlineData(3, "МОНЕТЫ", "МОНЕТЫ")]
    [InlineData(42, "МОНЕТЫ", "МОНЕТЫ")]
    [InlineData(5, "МОНЕТ", "МОНЕТ")]
    [InlineData(20, "МОНЕТ", "МОНЕТ")]
    [InlineData(11, "МОНЕТ", "МОНЕТ")]
    [InlineData(112, "МОНЕТ", "МОНЕТ")]
    [InlineData(14, "МОНЕТ", "МОНЕТ")]
    public void RussianCoinWordsFollowTheCount(int count, string accusative, string nominative)
    {
        // No scene is opened; a LanguageManager is added to an empty object just for these calls.
        LanguageManager manager = new GameObject().AddComponent<LanguageManager>();
        // A true first argument asks for the accusative form, and false for the nominative.
        Assert.Equal(accusative, manager.RussianValue(true, count));
        Assert.Equal(nominative, manager.RussianValue(false, count));
    }

    [Fact]
    public void InRussianTheCoinLabelsFollowTheWallet()
    {
        Play.Game("--language", "Russian", "--prefs", Play.Prefs("Coins=2", "HighScore=50"));
        Assert.Equal("МОНЕТЫ", Play.Shown("MenuCoinsTitle"));
        // Adding 3 to the 2 coins gives 5, which switches the title from the few-form to the
        // many-form.
        Play.Find<CoinManager>().GotCoins(3);
        Assert.Equal("МОНЕТ", Play.Shown("MenuCoinsTitle"));
        GameObject video = GameObject.Find("VideoPrompt");
        // SendMessage calls UpdateComplexText so the video prompt rebuilds its text, where 10
        // takes МОНЕТ.
        video.SendMessage("UpdateComplexText");
        Assert.Contains("10 МОНЕТ", video.transform.FindChild("Text").GetComponent<TextMesh>().text);
    }
}
