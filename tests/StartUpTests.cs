using StandIn;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void SignsInFadesAndLoadsTheGameAfterSixSeconds()
    {
        Play.Open("--player", "Ann");
        UnityEngine.Input.gyro.enabled = false;
        Play.Do("wait 6");
        Assert.Equal(0, Engine.Level);
        Assert.True(Play.Logged("Authenticated GC on level 0"));
        Assert.True(UnityEngine.Input.gyro.enabled);
        Play.Do("wait 0.6");
        Assert.Equal(1, Engine.Level);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EmptyStartLoadsTheGameAtOnce()
    {
        Play.Open("--empty-start");
        Play.Do("wait 0.1");
        Assert.Equal(1, Engine.Level);
    }
}
