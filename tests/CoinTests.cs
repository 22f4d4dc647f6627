/*
 * Checks the coins in play. Coins that are taken raise the Coins pref and the HUD and are reported
 * to the Coins leaderboard, and ten of them earn Gold Fish. A treasure coin appears once near its
 * depth and is worth 25. Six hours after the last drop, coins fall from the sky as a timed reward
 * for the fish to collect.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CoinTests
{
    /// <summary>
    /// Puts the coin on the fish and runs 0.05 s so that the pickup happens; the loop below takes
    /// the same coin again each time it is placed.
    /// </summary>
    static void Take(Coin coin, PlayerFish fish)
    {
        Play.Spawn(coin, fish.transform.position);
        Play.Do("wait 0.05");
    }

    [Fact]
    public void CoinsSwumIntoFillTheWalletReportTheCoinBoardAndTenMakeAGoldFish()
    {
        Play.Game("--player", "Ann");
        Play.Do("tap 540 1500", "wait 0.5");
        PlayerFish fish = Play.Fish;
        Coin coin = Object.FindObjectsOfType<Coin>().First(c => c.Value == 1 && !c.FallingCoin);
        Take(coin, fish);
        Assert.False(coin.InGame);
        Assert.Equal("1", Play.Shown("TextCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("HighScoreCoins"));
        Assert.True(Play.Logged("Reporting score 1 on leaderboard Coins"));
        for (int i = 0; i < 9; i++)
            Take(coin, fish);
        Assert.Equal(10, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Gold Fish"));
        Assert.True(Play.Logged("to achievement with ID=Gold Fish."));
        // Twelve seconds are enough for the dive to end and the menu to come back, and the menu
        // shows the wallet total.
        Play.Do("wait 12");
        Assert.Equal("10", Play.Shown("MenuCoins"));
    }

    [Fact]
    public void ATreasureCoinComesOnceNearItsDepthUntilTaken()
    {
        Gameplay gameplay = Play.Game("--player", "Ann");
        LevelSpawner spawner = Play.Find<LevelSpawner>();
        Coin treasure = spawner.BigCoins[0];
        Play.Do("tap 540 1500", "wait 0.5");
        // Setting Points to 24 brings the next dive near the first treasure's depth, so the
        // treasure spawns more than 10 below the fish.
        gameplay.Points = 24;
        Play.Do("tap 540 1500", "wait 0.5");
        Assert.True(treasure.InGame && treasure.BigAndSpawned);
        Assert.True(treasure.transform.position.y < Play.Fish.transform.position.y - 10);
        Take(treasure, Play.Fish);
        // The wallet holds 25 after this single take, so the treasure is worth 25 coins.
        Assert.Equal(25, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Treasure Diver 1"));
        Assert.True(Play.Logged("to achievement with ID=Treasure Diver 1."));
        // A second dive to the same depth brings no treasure, because this one has been taken.
        Play.Do("wait 12", "tap 540 1500", "wait 0.5");
        gameplay.Points = 24;
        Play.Do("tap 540 1500", "wait 0.5");
        Assert.False(treasure.InGame);
    }

    [Fact]
    public void SixHoursAfterTheLastDropCoinsFallFromTheSkyForTheFishToCollect()
    {
        // A drop time seven hours back, stored as DateTime.ToBinary, is past the six-hour wait, so
        // coins drop as soon as the game starts.
        string old = DateTime.Now.AddHours(-7).ToBinary().ToString();
        string prefs = Play.Prefs("HighScore=10");
        // Adds the TimedReward pref to the prefs file as a tab-separated type, key and value.
        System.IO.File.AppendAllText(prefs, "string\tTimedReward\t" + old + "\n");
        Play.Game("--prefs", prefs);
        Assert.True(Play.Logged("Dropping timed reward"));
        GameObject[] coins = GameObject.FindGameObjectsWithTag("FallingCoin");
        Assert.InRange(coins.Length, 3, 10);
        Assert.NotEqual(old, PlayerPrefs.GetString("TimedReward"));
        Play.Do("wait 1");
        Assert.Equal("Free coins!", Play.Shown("Text"));
        Assert.All(coins, c => Assert.InRange(c.transform.position.y, -1, 1));
        // Tilting one way and then the other sweeps the fish through the falling coins, so every
        // coin ends up in the wallet.
        Play.Do("tilt -0.25", "wait 2", "tilt 0.25", "wait 3");
        Assert.Equal(coins.Length, PlayerPrefs.GetInt("Coins"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("FallingCoin"));
    }
}
