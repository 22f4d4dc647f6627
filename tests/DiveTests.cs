/*
 * Checks a dive from start to end. A tap starts the dive and swaps the art to dive materials, taps
 * push the fish down up to a speed limit, and the HUD shows the depth. The spawner fills the water
 * below and raises the enemy density with each level, and tilt steers by gyro or accelerometer.
 * Running out of air ends the dive: the score and the best are shown and saved, and a new fish
 * comes in.
 */
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DiveTests
{
    [Fact]
    public void ATapDivesTapsSwimDownAndTheHudShowsTheDepth()
    {
        Gameplay gameplay = Play.Game();
        Play.Do("tap 540 1500");
        Assert.True(gameplay.GameOn);
        Assert.False(gameplay.AtSurface);
        Assert.True(Play.Find<DiveEffect>().show);
        Play.Do("wait 1");
        Assert.Equal("DEPTH", Play.Shown("HudScoreTitle"));
        Assert.Null(Play.Shown("MenuScore"));
        Play.Taps(20);
        PlayerFish fish = Play.Fish;
        // Taps stack down to the clamp of 17.5 a second.
        Play.Do("tap 540 1500");
        Assert.InRange(fish.Velocity().y, -17.51f, -16.5f);
        // The depth score is one point per 12 units fallen, floored: at y = -30, -(-30)/12 = 2.5,
        // which floors to 2.
        Assert.Equal(Mathf.FloorToInt(-fish.transform.position.y / 12).ToString(), Play.Shown("TextScore"));
        Assert.True(gameplay.Points >= 2);
        // Things come into play at the spawner target, below the view.
        float target = GameObject.Find("SpawnerTarget").transform.position.y;
        Assert.Contains(Object.FindObjectsOfType<Jellyfish>(), j => j.InGame && j.transform.position.y < fish.transform.position.y - 5);
        Assert.True(target < fish.transform.position.y - 10);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OnTheFirstLevelABusyBlueJellyfishLeavesTheEnemySlotEmpty()
    {
        Play.Game();
        // Every harmless jellyfish is placed 500 below, so none is free. The first level's request
        // for one then fails and is logged, and no harmful jellyfish comes in its place.
        foreach (Jellyfish jelly in Play.Find<LevelSpawner>().GetComponentsInChildren<Jellyfish>(true))
            if (jelly.Harmless)
                Play.Spawn(jelly, Vector3.down * 500);
        Play.Do("tap 540 1500");
        Play.Taps(20);
        Assert.True(Play.Logged("Could not spawn an enemy"));
        Assert.DoesNotContain(Object.FindObjectsOfType<Jellyfish>(), j => j.InGame && !j.Harmless);
    }

    [Fact]
    public void ADiveSwapsTheArtToDiveMaterialsAndTheShopItemsCarryTheirColours()
    {
        Gameplay gameplay = Play.Game();
        Renderer rock = gameplay.CurrentLocation.transform.FindChild("Rock").GetComponent<Renderer>();
        Renderer mesh = Play.Fish.transform.FindChild("playerMesh").GetComponent<Renderer>();
        Play.Do("tap 540 1500");
        Assert.Equal("RockDive", rock.sharedMaterial.name);
        Assert.Equal("playerMeshDive", mesh.sharedMaterial.name);
        // Waits in half-second steps until the dive is over and the surface is back.
        while (!gameplay.AtSurface)
            Play.Do("wait 0.5");
        Assert.Equal("Rock", rock.sharedMaterial.name);
        // The fish is looked up again because a new fish replaces the one that dived.
        Assert.Equal("playerMesh", Play.Fish.transform.FindChild("playerMesh").GetComponent<Renderer>().sharedMaterial.name);
        Play.Do("press CharacterIcon", "wait 3");
        Color[] colors = Play.Find<PlayerColor>().PlayerColors;
        AssignColors[] items = GameObject.Find("CharacterShop").GetComponentsInChildren<AssignColors>();
        Assert.Equal(colors.Length, items.Length);
        // Each shop item's ColorIndex picks its colour from PlayerColor.PlayerColors.
        foreach (AssignColors item in items)
            Assert.Equal(colors[item.ColorIndex], item.GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void ATapOnAnIconOpensItAndStartsNoDive()
    {
        Gameplay gameplay = Play.Game("--player", "Ann");
        // The press lands on the leaderboard icon, opens a dialog titled Play Games, and starts no
        // dive.
        Play.Do("press LeaderboardIcon", "wait 0.2");
        Assert.False(gameplay.GameOn);
        Assert.True(Play.Logged("dialog: Play Games"));
    }

    [Theory]
    [InlineData("--seed")]
    [InlineData("--no-gyro")]
    public void TiltSteersByGyroOrAccelerometer(string option)
    {
        // --no-gyro makes the tilt come through the accelerometer; the --seed case starts with the
        // defaults, so the gyro steers.
        if (option == "--no-gyro")
            Play.Game(option);
        else
            Play.Game();
        Play.Do("tap 540 1500", "tilt 0.2", "wait 1");
        // A tilt of 0.2 held for one second carries the fish past z 1.5, and -0.2 held for 1.5 s
        // carries it past -1.5 on the other side.
        Assert.True(Play.Fish.transform.position.z > 1.5f);
        Play.Do("tilt -0.2", "wait 1.5");
        Assert.True(Play.Fish.transform.position.z < -1.5f);
    }

    [Fact]
    public void LevelsRaiseTheEnemyDensity()
    {
        Gameplay gameplay = Play.Game();
        LevelSpawner spawner = Play.Find<LevelSpawner>();
        Assert.Equal(spawner.EnemyDensities[0], spawner.ItemDensity);
        Play.Do("tap 540 1500");
        // Reaching DepthPerLevel points gives level 1 on the next frame, and ItemDensity then
        // takes EnemyDensities[1].
        gameplay.Points = spawner.DepthPerLevel;
        Play.Do("wait 0.1");
        Assert.True(Play.Logged("Level 1 reached!"));
        Assert.Equal(spawner.EnemyDensities[1], spawner.ItemDensity);
    }

    [Fact]
    public void OutOfAirTheFishDiesAndANewBestIsShownSavedAndReset()
    {
        string prefs = Play.Prefs();
        Gameplay gameplay = Play.Game("--prefs", prefs);
        Play.Do("tap 540 1500");
        Play.Taps(8);
        PlayerFish fish = Play.Fish;
        Assert.True(fish.Alive);
        // Nine more seconds are enough for the air to run out.
        Play.Do("wait 9");
        Assert.False(fish.Alive);
        Assert.False(gameplay.GameOn);
        int score = gameplay.Points;
        // A score above the saved best shows as NEW BEST and is written to the prefs file passed
        // with --prefs.
        Assert.Equal("NEW BEST: " + score + " M", Play.Shown("TextHighScore"));
        Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
        Play.Do("wait 3");
        Assert.True(gameplay.AtSurface);
        Assert.Null(Play.Shown("TextScore"));
        Assert.Null(Play.Shown("TextHighScore"));
        Assert.Equal(score.ToString(), Play.Shown("MenuScore"));
        Assert.Contains("HighScore\t" + score, System.IO.File.ReadAllText(prefs));
        // A whole new fish swims in and dives again.
        Assert.NotSame(fish, Play.Fish);
        // The old fish has lost its Gear and the new fish carries it.
        Assert.Null(fish.GetComponentInChildren<Gear>());
        Assert.NotNull(Play.Fish.GetComponentInChildren<Gear>());
        // Four more seconds let the new fish arrive before the tap starts the next dive.
        Play.Do("wait 4", "tap 540 1500");
        Assert.True(gameplay.GameOn);
    }

    [Fact]
    public void ALowerScoreShowsTheScoreAndTheOldBest()
    {
        // The best is preloaded at 40. The eleven-second dive scores less, so both numbers are
        // shown and the saved best stays 40.
        Gameplay gameplay = Play.Game("--prefs", Play.Prefs("HighScore=40"));
        Play.Do("tap 540 1500", "wait 11");
        Assert.Equal("SCORE: " + gameplay.Points + " M / BEST: 40 M", Play.Shown("TextHighScore"));
        Assert.Equal(40, PlayerPrefs.GetInt("HighScore"));
    }
}
