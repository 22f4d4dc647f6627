/*
 * Checks the explore purchase: with enough coins the button takes fifty, runs the prize machine
 * and grants a character that lands and speaks. The game is opened with a fixed seed, so the prize
 * drawn is repeatable. The owned array lists preference keys that are set to 1 to mark items as
 * already owned.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class ExploreTests
{
    /// <summary>
    /// The second test marks every entry except the first as owned, so location_tpb is the only
    /// unowned key.
    /// </summary>
    static string[] owned = { "location_tpb", "character_ruby", "character_silver", "character_spacegray", "character_gold", "character_conrad", "character_rose", "character_margaret", "character_bowler", "character_alice", "character_rainbow", "character_jeanpoisson" };

    [Fact]
    public void FiftyCoinsExploreThePrizeMachineWhichDropsANewCharacterThatLandsAndTalks()
    {
        Play.Game("--player", "Ann", "--prefs", Play.Prefs("Coins=250", "HighScore=10"));
        Assert.Equal("EXPLORE NOW?", Play.Shown("Text"));
        Assert.Equal("50", Play.Shown("ButtonText"));
        Play.Do("press ExploreButton", "wait 0.5");
        // 250 minus the 50 cost leaves 200, and the purchase also sets the High Roller flag to 1.
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("High Roller"));
        Gameplay gameplay = Play.Find<Gameplay>();
        Assert.True(gameplay.PrizeMachineRunning);
        Play.Do("wait 1");
        Assert.True(GameObject.Find("PrizeMachine").activeSelf);
        Play.Do("wait 7");
        Friends friends = Play.Find<Friends>();
        Friend friend = Assert.Single(friends.SpawnedFriends);
        string name = friend.name.Replace("(Clone)", "");
        // The friend's shop index leads to its purchase id, and the preference under that id must
        // read 1, which shows the prize was saved as owned.
        string iap = Play.Find<Unlockables>().ShopCharacters[friend.ShopIndex].ThisIAP.ToString();
        Assert.Equal(1, PlayerPrefs.GetInt(iap));
        Play.Do("wait 2");
        // Two seconds after landing, the friend introduces itself by its object name, with the
        // (Clone) suffix stripped.
        Assert.Equal("Hi! I'm " + name + "!", Play.Shown("Text"));
        Assert.InRange(friend.transform.position.y, -1, 1);
        Assert.True(friend.GetComponent<SurfaceStim>().enabled);
        Assert.False(gameplay.PrizeMachineRunning);
        // GameObject.Find only returns active objects, so null here means the machine is no longer
        // active once it has finished.
        Assert.Null(GameObject.Find("PrizeMachine"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnOwnedPrizeShowsBadLuck()
    {
        // All owned but one, which the seeded prize machine does not land on.
        Play.Game("--prefs", Play.Prefs(owned.Skip(1).Select(i => i + "=1").Concat(new[] { "Coins=60", "HighScore=10" }).ToArray()));
        // The 10.5 s wait covers the whole run of the machine before the result text is read.
        Play.Do("press ExploreButton", "wait 10.5");
        Assert.Equal("Bad luck! / You already have that.", Play.Shown("Text"));
        // The unowned key stays 0 and 60 − 50 leaves 10 coins, so the coins are spent even though
        // nothing new is granted.
        Assert.Equal(0, PlayerPrefs.GetInt("location_tpb"));
        Assert.Equal(10, PlayerPrefs.GetInt("Coins"));
    }
}
