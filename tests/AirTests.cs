/*
 * Checks the fish's air in play. The first bubble rides along with the fish while its oxygen
 * drains, and a bubble met on the way takes its place and refills the oxygen to full. A tank
 * breathes for the fish for eight seconds, and then the fish is back on a riding bubble.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class AirTests
{
    static PickupBubble FreeBubble()
    {
        // Picks a bubble that is not in play so it can be placed by hand; First throws if every
        // bubble is in play.
        return Object.FindObjectsOfType<PickupBubble>().First(b => !b.InGame);
    }

    [Fact]
    public void TheFirstBubbleRidesOnTheFishAndAnotherRefillsIt()
    {
        Play.Game();
        Play.Do("tap 540 1500");
        PlayerFish fish = Play.Fish;
        PickupBubble first = fish.CurrentBubble;
        Assert.True(first.InGame);
        Play.Do("wait 3");
        Assert.InRange(fish.Oxygen, 65, 72);
        Assert.Equal(first, fish.CurrentBubble);
        // Spawned where the fish is, as the spawner places one in its path.
        PickupBubble bubble = FreeBubble();
        bubble.transform.position = fish.transform.position;
        bubble.Spawn(false, false);
        Play.Do("wait 0.1");
        Assert.Equal(bubble, fish.CurrentBubble);
        Assert.False(first.InGame);
        Assert.InRange(fish.Oxygen, 99, 100);
        Play.Do("wait 1");
        Assert.True(Vector3.Distance(bubble.transform.position, fish.Inhalator.position) < 0.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheTankBreathesForTheFishForEightSecondsThenDrops()
    {
        Play.Game();
        Play.Do("tap 540 1500", "wait 2");
        PlayerFish fish = Play.Fish;
        // Spawning the tank on the fish lets the fish pick it up within the next 0.1 s.
        Tank tank = Play.Spawn(Play.Find<Tank>(), fish.transform.position);
        Play.Do("wait 0.1");
        Assert.True(tank.Active);
        Assert.True(fish.Inhale);
        Assert.Null(fish.CurrentBubble);
        Assert.Equal(1, PlayerPrefs.GetInt("Scuba Diver"));
        // The 7.5 s here and the 0.5 s after it make the eight seconds: at 7.5 the fish is still
        // full, and at 8 the tank is gone and a bubble rides again.
        Play.Do("wait 7.5");
        Assert.True(fish.Alive);
        Assert.Equal(100, fish.Oxygen);
        Play.Do("wait 0.5");
        Assert.False(tank.Active);
        Assert.False(fish.Inhale);
        Assert.True(fish.CurrentBubble.InGame);
        Play.Do("wait 1");
        Assert.InRange(fish.Oxygen, 85, 95);
    }
}
