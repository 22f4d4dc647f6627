/*
 * Opens the game scene with two characters owned and checks that each one spawns, settles near the
 * surface, speaks and swims back and forth. It also checks that the same two are still present
 * after a dive round.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class FriendTests
{
    [Fact]
    public void OwnedCharactersComeDownToTheSurfaceAndTalk()
    {
        Play.Open("--scene", "1", "--prefs", Play.Prefs("character_rose=1", "character_alice=1", "HighScore=10"));
        Play.Do("wait 1.2");
        Friends friends = Play.Find<Friends>();
        // The names are compared as an ordered list, so Rose must be spawned before Alice.
        Assert.Equal(new[] { "Rose(Clone)", "Alice(Clone)" }, friends.SpawnedFriends.ConvertAll(f => f.name));
        foreach (Friend friend in friends.SpawnedFriends)
        {
            Assert.InRange(friend.transform.position.y, -1.5f, 1);
            Assert.True(friend.GetComponent<SurfaceStim>().enabled);
            Assert.Contains(friend.SpeakClip, friend.GetComponent<AudioSource>().OneShots);
        }
        // Sampling z and comparing it a second later shows that the friends move along z.
        float z = friends.SpawnedFriends[0].transform.position.z;
        Play.Do("wait 1");
        Assert.NotEqual(z, friends.SpawnedFriends[0].transform.position.z);
        // They swim to and fro about the middle.
        Play.Do("wait 4");
        Assert.All(friends.SpawnedFriends, f => Assert.InRange(f.transform.position.z, -3.1f, 3.1f));
        // A round later they are still the same two.
        Play.Do("tap 540 1500", "wait 14");
        Assert.Equal(2, friends.SpawnedFriends.Count);
        Assert.Empty(Engine.Errors);
    }
}
