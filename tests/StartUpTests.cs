/*
 * Startup tests check the sign-in, the gyro being turned on, and the point at which level 1 loads
 * after the opening level 0.
 */
using StandIn;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void SignsInFadesAndLoadsTheGameAfterSixSeconds()
    {
        Play.Open("--player", "Ann");
        // The gyro is turned off first, so the later check shows that startup enables it.
        UnityEngine.Input.gyro.enabled = false;
        Play.Do("wait 6");
        // At six seconds the game is still on level 0 and signed in; level 1 follows within 0.6
        // seconds.
        Assert.Equal(0, Engine.Level);
        Assert.True(Play.Logged("Authenticated GC on level 0"));
        Assert.True(UnityEngine.Input.gyro.enabled);
        Play.Do("wait 0.6");
        Assert.Equal(1, Engine.Level);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASecondStartWithoutSignInStillLoadsTheGame()
    {
        string prefs = System.IO.Path.GetTempFileName();
        Play.Open("--prefs", prefs);
        Play.Do("wait 7");
        UnityEngine.PlayerPrefs.Save();
        Play.Open("--prefs", prefs);
        // The saved prefs file from the first run makes UseGC read 0 instead of its default of 1.
        Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("UseGC", 1));
        Play.Do("wait 6.6");
        Assert.Equal(1, Engine.Level);
    }

    [Fact]
    public void EmptyStartLoadsTheGameAtOnce()
    {
        Play.Open("--empty-start");
        Play.Do("wait 0.1");
        Assert.Equal(1, Engine.Level);
    }
}
