/*
 * Checks the hint bubble shown at the start and after a round: a new best, the video coin prompt,
 * the coins short of an explore, and the next friend to beat. Round waits until the game is ready,
 * starts a dive and adds the given number of taps. It then waits for the surface and a further 1.2
 * s so the hint is up before it is read.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class HintTests
{
    /// <summary>
    /// With taps set to 0, the dive has only the starting tap, which is enough for tests that just
    /// need a finished round.
    /// </summary>
    static void Round(Gameplay gameplay, int taps)
    {
        while (!gameplay.ReadyToPlay)
            Play.Do("wait 0.5");
        Play.Do("tap 540 1500");
        Play.Taps(taps);
        while (!gameplay.AtSurface)
            Play.Do("wait 0.5");
        Play.Do("wait 1.2");
    }

    [Fact]
    public void ANewBestRainsConfettiAndGetsItsBubble()
    {
        Gameplay gameplay = Play.Game("--prefs", Play.Prefs("HighScore=6"));
        // Forty extra taps, one every 0.2 s, take the fish deeper than 6 m, so the round sets a
        // new best.
        Round(gameplay, 40);
        Assert.True(PlayerPrefs.GetInt("HighScore") > 6);
        Assert.Equal("New personal best!", Play.Shown("Text"));
        // At least 50 confetti particles must have been emitted.
        Assert.True(GameObject.Find("Confetti2").GetComponent<ParticleSystem>().Emitted >= 50);
    }

    [Fact]
    public void AfterARoundTheVideoPromptPlaysAnAdThatPaysTenCoins()
    {
        Gameplay gameplay = Play.Game("--prefs", Play.Prefs("HighScore=50"));
        // Before any round has been played, the video button is not among the texts shown.
        Assert.Null(Play.Shown("VideoButton"));
        Round(gameplay, 0);
        Assert.Equal("WATCH A VIDEO / FOR 10 COINS?", Play.Shown("Text"));
        Play.Do("press VideoButton", "wait 0.5");
        Assert.True(Play.Logged("ad: finished"));
        // Finishing the ad raises the coins from none to 10, and the menu counter shows this at
        // once; 1.5 s later the bubble reads Free coins!.
        Assert.Equal(10, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("10", Play.Shown("MenuCoins"));
        Play.Do("wait 1.5");
        Assert.Equal("Free coins!", Play.Shown("Text"));
    }

    [Fact]
    public void FifteenToFortyEightCoinsTellHowManyMoreAnExploreNeeds()
    {
        Play.Game("--prefs", Play.Prefs("HighScore=50", "Coins=20"));
        // An explore costs 50, so 20 coins leave a shortfall of 50 − 20 = 30, which the hint
        // names.
        Assert.Equal("Just 30 more coins / and you can explore!", Play.Shown("Text"));
    }

    [Fact]
    public void WithTheFriendsLinesLaidTheBubbleNamesTheNextFriendToBeat()
    {
        Play.Game("--player", "Ann", "--friend", "Bob=20", "--prefs", Play.Prefs("HighScore=10"));
        // The service knows the player's best once it is reported; the scene reloads as for a language.
        Play.Find<APGameCenterManager>().ReportScore(10);
        Play.Do("wait 0.1");
        Engine.Load(1);
        Play.Do("wait 3.2");
        // After the reload there are two lines: the player's best of 10 and the friend's 20.
        Assert.Equal(2, Play.Find<ScoreLines>().NrOfLines);
        Assert.Equal("Dive past 20 m / to beat BOB!", Play.Shown("Text"));
    }

    [Fact]
    public void AfterARoundTheBubbleNamesTheNextFriendAgain()
    {
        Gameplay gameplay = Play.Game("--player", "Ann", "--friend", "Bob=20", "--friend", "Cid=35", "--prefs", Play.Prefs("HighScore=10"));
        // Cid's 35 is passed over while Bob's 20 is the nearest score above the best of 10.
        Assert.Equal("Dive past 20 m / to beat BOB!", Play.Shown("Text"));
        Round(gameplay, 0);
        // The first round's hint is the video prompt; the next one is the friend's again.
        Round(gameplay, 0);
        Assert.Equal("Dive past 20 m / to beat BOB!", Play.Shown("Text"));
    }
}
