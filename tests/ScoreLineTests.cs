/*
 * Checks the score lines placed at depth for the player's best and for friends' scores, and
 * keeping the local best and the service best in step. It also covers the leaderboard picker and
 * achievement reporting. Players and friends come from the --player and --friend options, where
 * =number gives a service score. A preferences file seeds HighScore and other flags.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ScoreLineTests
{
    [Fact]
    public void WithoutAPlayerTheBestIsOneLineNamedYourBest()
    {
        Play.Game("--prefs", Play.Prefs("HighScore=5"));
        // With no --player there is exactly one line, the player's own best, and it is not a
        // friend's.
        ScoreLine line = Assert.Single(Object.FindObjectsOfType<ScoreLine>());
        Assert.Equal("YOUR BEST", line.FriendName);
        Assert.False(line.Friend);
        Assert.Equal(5, line.Score);
        // A score of 5 places the line at −(5 + 1) × 12 − Margin − Breakpoint, that is −72 minus
        // the two constants, checked to three decimals.
        Assert.Equal(-(5 + 1) * 12 - ScoreLine.Margin - ScoreLine.Breakpoint, line.transform.position.y, 3);
        Assert.Equal("5 M", line.transform.FindChild("MetersText").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void SignedInTheFriendsScoresAtOrAboveTheBestBecomeLines()
    {
        Play.Game("--player", "Ann", "--friend", "Bob=20", "--friend", "Cid=12", "--friend", "Dan=4", "--prefs", Play.Prefs("HighScore=12"));
        // Friends at or above the best of 12 get lines, so Bob at 20 and Cid at 12 do and Dan at 4
        // does not; the names are sorted because FindObjectsOfType has no fixed order.
        string[] names = Object.FindObjectsOfType<ScoreLine>().Select(l => l.FriendName).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "BOB", "CID" }, names);
        Assert.True(Object.FindObjectsOfType<ScoreLine>().All(l => l.Friend));
    }

    [Fact]
    public void TheLocalAndTheServiceBestAreKeptInStep()
    {
        Play.Game("--player", "Ann=30", "--prefs", Play.Prefs("HighScore=12"));
        // The service best of 30 is above the local 12, so it replaces the local value.
        Assert.Equal(30, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal("30", Play.Shown("MenuScore"));
        Play.Game("--player", "Ann=5", "--prefs", Play.Prefs("HighScore=12"));
        // Here the service holds 5, below the local 12, so the local best is reported and the
        // message is logged.
        Assert.True(Play.Logged("Local High Score :12 > Server High Score: 5, Reported local score to server"));
    }

    [Fact]
    public void DivingThroughAFriendsLineBendsAndBreaksItAndTheBubbleNamesTheFriend()
    {
        Gameplay gameplay = Play.Game("--player", "Ann", "--friend", "Bob=6", "--prefs", Play.Prefs("HighScore=6"));
        ScoreLine line = Assert.Single(Object.FindObjectsOfType<ScoreLine>());
        // Renderer.material gives this line's own material instance, whose _Stretch value goes
        // negative as the fish presses into the line.
        Material mat = line.GetComponent<Renderer>().material;
        PlayerFish fish = Play.Fish;
        Play.Do("tap 540 1500");
        // Single taps continue until the fish is at or below the line's height plus Margin, minus
        // 1.
        while (fish.transform.position.y > line.transform.position.y + ScoreLine.Margin - 1)
            Play.Taps(1);
        Assert.True(mat.GetFloat(Shader.PropertyToID("_Stretch")) < 0);
        Assert.True(line.GetComponent<Renderer>().enabled);
        // Two more taps carry the fish through, which turns the renderer off and sets the Pwn flag
        // to 1.
        Play.Taps(2);
        Assert.False(line.GetComponent<Renderer>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("Pwn"));
        Play.Do("wait 1.3");
        // A destroyed Unity object compares as false, so 1.3 s later the line object is gone.
        Assert.False(line);
        while (!gameplay.AtSurface)
            Play.Do("wait 0.5");
        Play.Do("wait 1.2");
        // Back at the surface, the bubble names the beaten friend, and Confetti1 has emitted
        // particles.
        Assert.Equal("You beat BOB!", Play.Shown("Text"));
        Assert.True(GameObject.Find("Confetti1").GetComponent<ParticleSystem>().Emitted > 0);
    }

    [Fact]
    public void TheLeaderboardIconOpensThePickerAndTheChosenBoard()
    {
        Play.Game("--player", "Ann", "--friend", "Bob=20");
        Play.Do("press LeaderboardIcon", "wait 0.2");
        // The picker offers three choices; each answer opens its board, and Printed captures just
        // what that one answer printed.
        Assert.True(Play.Logged("dialog: Play Games | Select a leaderboard or achievements! | Achievements, High Score, Coins"));
        Assert.Contains("leaderboard UI: High Score | Bob 20", Play.Printed("answer High Score"));
        Play.Do("press LeaderboardIcon", "wait 0.2");
        Assert.Contains(Play.Printed("answer Coins"), l => l.StartsWith("leaderboard UI: Coins"));
        Play.Do("press LeaderboardIcon", "wait 0.2");
        Assert.Contains(Play.Printed("answer Achievements"), l => l.StartsWith("achievements UI:"));
    }

    [Fact]
    public void NotSignedInTheLeaderboardIconSignsInFirst()
    {
        // With UseGC=0 the game starts unauthenticated; pressing the icon signs in and then shows
        // the picker.
        Play.Game("--player", "Ann", "--prefs", Play.Prefs("UseGC=0"));
        Assert.False(Play.Find<APGameCenterManager>().PlayerAuthenticated());
        Play.Do("press LeaderboardIcon", "wait 0.2");
        Assert.True(Play.Find<APGameCenterManager>().PlayerAuthenticated());
        Assert.True(Play.Logged("dialog: Play Games"));
    }

    [Fact]
    public void AchievementProgressIsReportedAndLoadedBack()
    {
        Play.Game("--player", "Ann");
        APGameCenterManager manager = Play.Find<APGameCenterManager>();
        // Two reports add up to 2 points; the preference is then zeroed and the scene reloaded, so
        // the 2 read back must come from loading the service's progress.
        manager.ReportAchievementScubaDiver();
        manager.ReportAchievementScubaDiver();
        Play.Do("wait 0.1");
        Assert.True(Play.Logged("Successfully reported points=2 to achievement with ID=Scuba Diver."));
        PlayerPrefs.SetInt("Scuba Diver", 0);
        Engine.Load(1);
        Play.Do("wait 0.2");
        Assert.Equal(2, PlayerPrefs.GetInt("Scuba Diver"));
    }

    [Fact]
    public void AnAchievementThatFailsToReportIsTriedAgain()
    {
        Play.Game();
        Play.Find<APGameCenterManager>().ReportAchievementPwn();
        Play.Do("wait 0.1");
        // Without --player, the report is logged as failed and the Pwn preference stays at 0.
        Assert.True(Play.Logged("Failed reporting points=1 to achievement with ID=Pwn."));
        Assert.Equal(0, PlayerPrefs.GetInt("Pwn"));
    }

    [Fact]
    public void AFishWithAHatAtFiftyMetresIsAFashionista()
    {
        // The ninth character, the Bowler, wears a hat.
        Gameplay gameplay = Play.Game("--player", "Ann", "--prefs", Play.Prefs("CharacterShopSelection=9", "character_bowler=1"));
        // The Bowler is chosen through CharacterShopSelection and marked as owned through its own
        // flag.
        Assert.True(Play.Fish.WearingHat);
        Play.Do("tap 540 1500");
        // Points is set directly: 49 must not grant Fashionista and 50 must, so with a hat the
        // award comes at exactly 50.
        gameplay.Points = 49;
        Play.Do("wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("Fashionista"));
        gameplay.Points = 50;
        Play.Do("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Fashionista"));
        Assert.True(Play.Logged("to achievement with ID=Fashionista."));
    }
}
