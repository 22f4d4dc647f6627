/*
 * Puts each hazard into the path of a diving fish and checks how it catches, shocks, bursts or is
 * smashed. Diving opens the game and taps once, so the fish is descending before anything is
 * placed relative to it. Spawn takes the first pooled instance of a type from under the
 * LevelSpawner that matches the filter and hands it to Play.Spawn. Invincible first spawns a
 * Torpedo on the fish, so the hazards that follow meet an invincible fish.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Each hazard is taken from its pool and spawned by the fish, as the spawner does in its path.
/// </summary>
public class HazardTests
{
    /// <summary>
    /// After the tap in open water and a 1 s wait, the fish is mid-dive, which every hazard test
    /// needs.
    /// </summary>
    static PlayerFish Diving()
    {
        Play.Game();
        Play.Do("tap 540 1500", "wait 1");
        return Play.Fish;
    }

    /// <summary>A free one from its pool, spawned at the place.</summary>
    static T Spawn<T>(System.Func<T, bool> free, Vector3 at) where T : Component
    {
        // Passing true to GetComponentsInChildren includes inactive children, where pooled hazards
        // wait; First throws if nothing matches, so a test stops if the pool is used up.
        return Play.Spawn(Play.Find<LevelSpawner>().GetComponentsInChildren<T>(true).First(free), at);
    }

    /// <summary>
    /// Harmless false selects a red jellyfish and true a blue one; InGame false picks one that is
    /// not already in play.
    /// </summary>
    static Jellyfish Jelly(bool harmless, Vector3 at) { return Spawn<Jellyfish>(j => j.Harmless == harmless && !j.InGame, at); }

    /// <summary>
    /// Touching the Torpedo makes the fish invincible within half a second, and the assert confirms
    /// this before the fish is returned.
    /// </summary>
    static PlayerFish Invincible()
    {
        PlayerFish fish = Diving();
        Play.Spawn(Play.Find<Torpedo>(), fish.transform.position);
        Play.Do("wait 0.5");
        Assert.True(fish.Invincible);
        return fish;
    }

    [Fact]
    public void ARedJellyfishCatchesTheFishWhichDiesInPanicHangingFromItsTail()
    {
        PlayerFish fish = Diving();
        // Its catch trigger hangs 0.9 below the bell.
        Jellyfish jelly = Jelly(false, fish.transform.position + Vector3.up * 0.9f);
        // Within 0.1 s the fish is marked Cought, its oxygen has dropped to 25 or below, and
        // GameOn is false.
        Play.Do("wait 0.1");
        Assert.False(fish.Alive);
        Assert.True(fish.Cought);
        Assert.True(fish.Oxygen <= 25);
        Assert.False(Play.Find<Gameplay>().GameOn);
        // Half a second later the fish has been pulled onto the jellyfish's CatchTarget and is
        // held exactly there.
        Play.Do("wait 0.5");
        Assert.Equal(jelly.transform.FindChild("Jellyroot/CatchTarget").position, fish.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheDivingFishPushesABlueJellyfishAwayAndItSquashes()
    {
        PlayerFish fish = Diving();
        // The blue jellyfish is placed 0.75 below the fish, so the descending fish strikes it from
        // above.
        Jellyfish jelly = Jelly(true, fish.transform.position + Vector3.down * 0.75f);
        Animator anim = jelly.GetComponent<Animator>();
        Play.Do("wait 0.1");
        Rigidbody body = jelly.GetComponent<Rigidbody>();
        // A downward speed beyond 3 shows the push; either a Flat or a Tall trigger counts as the
        // squash.
        Assert.True(body.velocity.y < -3);
        Assert.Contains(anim.Triggers, t => t == Animator.StringToHash("Flat") || t == Animator.StringToHash("Tall"));
        Play.Do("wait 1");
        Assert.True(fish.Alive);
        // A second later the jellyfish trails more than one unit below the fish, which is still
        // alive.
        Assert.True(jelly.transform.position.y < fish.transform.position.y - 1);
    }

    [Fact]
    public void AnEelShocksTheFishAndTheElectrocutionTakesItsPlaceBlinksAndDissolves()
    {
        PlayerFish fish = Diving();
        Vector3 at = fish.transform.position;
        Eel eel = Spawn<Eel>(e => !e.InGame, at);
        // Placed right on the fish, the eel kills within 0.05 s, and the fish is moved to z −60,
        // checked to two decimals.
        Play.Do("wait 0.05");
        Assert.False(fish.Alive);
        Assert.True(fish.Oxygen <= 20);
        Assert.Equal(-60, fish.transform.position.z, 2);
        Electrocution electro = Play.Find<Electrocution>();
        // An Electrocution object appears within half a unit of where the fish was, starting as a
        // kinematic body.
        Assert.True(Vector3.Distance(at, electro.transform.position) < 0.5f);
        Assert.True(electro.GetComponent<Rigidbody>().isKinematic);
        // After 0.7 s the body turns physical and the dissolve particles play; after another 2.1 s
        // the skin renderer is off.
        Play.Do("wait 0.7");
        Assert.False(electro.GetComponent<Rigidbody>().isKinematic);
        Assert.True(electro.transform.FindChild("DissolveParticles").GetComponent<ParticleSystem>().isPlaying);
        Play.Do("wait 2.1");
        Assert.False(electro.transform.FindChild("skin").GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void APufferBurstsKillsTheFishAndPushesItAway()
    {
        PlayerFish fish = Diving();
        // The puffer is placed 0.5 ahead of the fish along z.
        Puffer puffer = Spawn<Puffer>(p => !p.InGame, fish.transform.position + Vector3.forward * 0.5f);
        Play.Do("wait 0.05");
        Assert.False(fish.Alive);
        Assert.True(fish.Oxygen <= 20);
        // The burst deactivates the puffer; the bloated piece that is not kinematic is the one
        // thrown, at about 6 units per second to one decimal.
        Assert.False(puffer.gameObject.activeSelf);
        PufferBloated bloated = Object.FindObjectsOfType<PufferBloated>().First(b => !b.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(6, bloated.GetComponent<Rigidbody>().velocity.magnitude, 1);
        float z = fish.transform.position.z;
        Play.Do("wait 0.3");
        // Over 0.3 s the fish's z falls by more than 0.4, which is the push away from the burst.
        Assert.True(fish.transform.position.z < z - 0.4f);
    }

    [Fact]
    public void ASnakefishBitesAtTheFishInItsSensorAndPullsBackAtItsRetractSensor()
    {
        PlayerFish fish = Diving();
        // Facing +z, its sensor six ahead, raised with the dive speed.
        Snakefish snake = Spawn<Snakefish>(s => !s.InGame, fish.transform.position + new Vector3(0, -0.2f * fish.DivingSpeed(), -6));
        // The rotation is zeroed so the snake faces +z as the offset assumes, whatever rotation
        // the pool left it with.
        snake.transform.localEulerAngles = Vector3.zero;
        Play.Do("wait 0.1");
        Assert.True(snake.transform.FindChild("head/Mouth").gameObject.activeSelf);
        Assert.False(fish.Alive);
        Assert.True(fish.Cought);
        Assert.True(fish.Oxygen <= 25);

        // Diving opens the game again, and this time the snake is placed 3 units above the fish,
        // so the only thing at its sensor is the prop.
        fish = Diving();
        snake = Spawn<Snakefish>(s => !s.InGame, fish.transform.position + new Vector3(0, 3, -6));
        snake.transform.localEulerAngles = Vector3.zero;
        // Anything else in its sensor is not bitten at.
        GameObject prop = new GameObject("Prop");
        // Unity reports trigger contacts only when one side has a Rigidbody, so the prop gets a
        // kinematic one that is detectable but does not fall.
        prop.AddComponent<Rigidbody>().isKinematic = true;
        prop.AddComponent<BoxCollider>().transform.position = snake.transform.FindChild("Sensor").position;
        float z = snake.transform.position.z;
        Play.Do("wait 0.2");
        Assert.False(snake.transform.FindChild("head/Mouth").gameObject.activeSelf);
        // The mouth stays shut and the snake moves more than 2 back along z within 0.2 s, pulling
        // back instead of biting.
        Assert.True(snake.transform.position.z < z - 2);
        Assert.True(fish.Alive);
    }

    [Fact]
    public void AnInvincibleFishSmashesEveryHazardAndLives()
    {
        PlayerFish fish = Invincible();
        Vector3 at = fish.transform.position;
        // All four hazards are placed on or beside the fish together, so one 0.05 s step tests
        // every collision against the invincible fish.
        Jellyfish red = Jelly(false, at + Vector3.up * 0.9f);
        Jellyfish blue = Jelly(true, at + Vector3.forward * 0.8f);
        Eel eel = Spawn<Eel>(e => !e.InGame, at);
        Puffer puffer = Spawn<Puffer>(p => !p.InGame, at);
        JellySplash splash = Play.Find<JellySplash>();
        Play.Do("wait 0.05");
        Assert.True(fish.Alive);
        Assert.False(fish.Cought);
        // Both jellyfish leave play, and the splash lump and leg particles must have emitted.
        Assert.False(red.InGame);
        Assert.False(blue.InGame);
        Assert.True(splash.transform.FindChild("ParticleLumps2").GetComponent<ParticleSystem>().Emitted > 0);
        Assert.True(splash.transform.FindChild("ParticleLegs").GetComponent<ParticleSystem>().Emitted > 0);
        Assert.False(puffer.gameObject.activeSelf);
        // At first the eel still shows its propeller, and it leaves play only after the 2.1 s
        // wait.
        Assert.True(eel.transform.FindChild("Propeller").GetComponent<Renderer>().enabled);
        Play.Do("wait 2.1");
        Assert.False(eel.InGame);
        Assert.True(fish.Alive);
    }

    [Fact]
    public void HazardsAboveTheViewLeavePlayForTheirPool()
    {
        PlayerFish fish = Diving();
        // Twenty units above the fish is where the hazards are placed, and each must leave play
        // within a single 0.05 s step.
        Vector3 above = fish.transform.position + Vector3.up * 20;
        Jellyfish jelly = Jelly(true, above);
        Eel eel = Spawn<Eel>(e => !e.InGame, above);
        Snakefish snake = Spawn<Snakefish>(s => !s.InGame, above);
        Puffer puffer = Spawn<Puffer>(p => !p.InGame, above);
        Play.Do("wait 0.05");
        Assert.False(jelly.InGame || eel.InGame || snake.InGame || puffer.InGame);
        // The jellyfish that has left play is parked at z 90.
        Assert.Equal(90, jelly.transform.position.z);
        Assert.True(fish.Alive);
    }
}
