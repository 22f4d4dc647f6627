/*
 * Surface tests open level 1 and check how the fish enters, what the menu shows, the help bubble,
 * how the surface and the fish's wake move with waves and tilt, and how clouds and the water plane
 * switch when the fish goes under. Most checks depend on timed waits, so the wait lengths set the
 * phase that each assertion sees. The tap at 540 1500 starts the dive.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class SurfaceTests
{
    [Fact]
    public void TheFishSwimsInAndTheMenuShowsBestScoreCoinsIconsAndAHint()
    {
        // Opens scene 1 directly with a best score of 7 and 3 coins, which the menu should show.
        Play.Open("--scene", "1", "--prefs", Play.Prefs("HighScore=7", "Coins=3"));
        Play.Do("wait 1.9");
        Gameplay gameplay = Play.Find<Gameplay>();
        // At 1.9 seconds the fish waits off-screen at z -10; by 2.1 seconds it is entering, and
        // three seconds later it is ready to play at z 0 or beyond.
        Assert.False(gameplay.EnteringLevel || gameplay.ReadyToPlay);
        Assert.Equal(-10, Play.Fish.transform.position.z, 1);
        Play.Do("wait 0.2");
        Assert.True(gameplay.EnteringLevel);
        Play.Do("wait 3");
        Assert.True(gameplay.ReadyToPlay);
        Assert.True(Play.Fish.transform.position.z >= 0);
        Assert.Equal("7", Play.Shown("MenuScore"));
        Assert.Equal("BEST", Play.Shown("MenuHighScoreTitle"));
        Assert.Equal("3", Play.Shown("MenuCoins"));
        Assert.Equal("COINS", Play.Shown("MenuCoinsTitle"));
        // Every icon button under the icon menu must be on screen.
        Assert.All(Play.Find<IconMenu>().GetComponentsInChildren<ButtonFlash>(), icon => Assert.True(icon.GetComponent<Renderer>().isVisible));
        // The best is at least 6, so no help: the coin count is too low for other hints.
        Assert.Null(Play.Shown("Text"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ANewPlayerGetsTheHelpBubbleOverTheFish()
    {
        Play.Game();
        // With no saved prefs the player is new and gets the dive hint.
        Assert.Equal("Tap to dive! / Tilt to steer.", Play.Shown("Text"));
        SpeachBubble bubble = Play.Find<SpeachBubble>();
        // The bubble is placed within 3 units of the fish.
        Assert.True(Vector3.Distance(bubble.transform.position, Play.Fish.transform.position) < 3);
    }

    [Fact]
    public void WavesMoveTheSurfaceAndTheWakeFollowsTheFish()
    {
        Play.Game();
        Gameplay gameplay = Play.Find<Gameplay>();
        float before = gameplay.SurfaceHeight;
        // Tilting moves the fish past z 1, and waves shift the surface height, which stays within
        // ±0.5.
        Play.Do("tilt 0.25", "wait 0.5");
        Assert.NotEqual(before, gameplay.SurfaceHeight);
        Assert.InRange(gameplay.SurfaceHeight, -0.5f, 0.5f);
        Transform wake = GameObject.Find("SurfaceEffect").transform;
        Assert.True(Play.Fish.transform.position.z > 1);
        // The wake matches the fish's z and sits at the surface height, to two decimals.
        Assert.Equal(Play.Fish.transform.position.z, wake.position.z, 2);
        Assert.Equal(gameplay.SurfaceHeight, wake.position.y, 2);
    }

    [Fact]
    public void CloudsBlowAtTheSurfaceAndHideUnderwaterWhereTheWaterPlaneFollows()
    {
        Play.Game();
        WaterPlane water = Play.Find<WaterPlane>();
        // At the surface the water plane is off.
        Assert.False(water.enabled);
        Cloud[] clouds = Play.Find<Weather>().GetComponentsInChildren<Cloud>();
        float[] before = clouds.Select(c => c.travelLerp).ToArray();
        Play.Do("wait 1");
        // Each cloud's travelLerp changes within a second while the fish is at the surface.
        Assert.All(clouds.Select((c, i) => c.travelLerp != before[i]), Assert.True);
        Play.Do("tap 540 1500", "wait 0.5");
        // Underwater the clouds are hidden and their travelLerp stays frozen.
        Assert.All(clouds, c => Assert.False(c.GetComponent<Renderer>().enabled));
        float[] underwater = clouds.Select(c => c.travelLerp).ToArray();
        Play.Do("wait 1");
        Assert.Equal(underwater, clouds.Select(c => c.travelLerp).ToArray());
        Assert.True(water.enabled);
        // The water plane is enabled and stays within 0.5 of the camera height.
        Assert.InRange(water.transform.position.y - Camera.main.transform.position.y, -0.5f, 0.5f);
    }
}
