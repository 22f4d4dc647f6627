using StandIn;
using UnityEngine;
using Xunit;

public class TorpedoTests
{
    [Fact]
    public void TheTorpedoPullsTheFishDownInvincibleForFiveSecondsWithAWake()
    {
        Gameplay gameplay = Play.Game();
        Play.Do("tap 540 1500", "wait 0.5");
        PlayerFish fish = Play.Fish;
        Torpedo torpedo = Play.Spawn(Play.Find<Torpedo>(), fish.transform.position);
        Play.Do("wait 0.1");
        Assert.True(fish.TurboDive);
        Assert.True(fish.Invincible);
        Assert.Equal(15, fish.gameObject.layer);
        Play.Do("wait 0.5");
        // On the fish's head, diving with no taps at the fastest speed.
        Assert.Equal(fish.transform.FindChild("head").position, torpedo.transform.position);
        Assert.InRange(fish.Velocity().y, -17.51f, -17.4f);
        // Turbo air lasts twice as long: 5 a second.
        float oxygen = fish.Oxygen;
        Play.Do("wait 1");
        Assert.Equal(oxygen - 5, fish.Oxygen, 1);
        SurfaceEffect wake = GameObject.Find("turboEffect").GetComponent<SurfaceEffect>();
        Assert.Equal(fish.transform.position, wake.transform.position);
        Assert.True(wake.mat.GetFloat(Shader.PropertyToID("_Op")) > 0);
        // Five seconds from reaching the head, a third of a second after the touch.
        Play.Do("wait 3.7");
        Assert.True(fish.TurboDive);
        Play.Do("wait 0.1");
        Assert.False(fish.TurboDive);
        Assert.True(wake.TurboStop);
        Play.Do("wait 1");
        Assert.False(fish.Invincible);
        Assert.Equal(9, fish.gameObject.layer);
        Assert.True(gameplay.GameOn);
        Assert.Empty(Engine.Errors);
    }
}
