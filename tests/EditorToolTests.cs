/*
 * Plays the game with editor tools turned on and checks the trailer camera sequence, the trailer
 * buttons that reset the weather, and the tool that plays every sound and particle system. Each
 * test opens the game through Play and then moves time forward with wait commands. Every assertion
 * therefore reads the state at the running total of the waits so far.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class EditorToolTests
{
    [Fact]
    public void TheTrailerRunsItsSequenceOnYAndJumpsToTheEndShotOnU()
    {
        Play.Game("--editor-tools");
        Trailer trailer = Play.Find<Trailer>();
        Camera cam = trailer.GetComponent<Camera>();
        Play.Do("key Y");
        Assert.Equal(trailer.ZoomedFov, cam.fieldOfView);
        Assert.Equal(trailer.ZoomedPos, trailer.transform.localPosition);
        // Checked 3.5 s after Y: the field of view must already have left the zoomed value but not
        // yet reached the zoomed-out one, so the zoom-out is under way.
        Play.Do("wait 3.5");
        Assert.True(trailer.Stim.activeSelf);
        Assert.InRange(cam.fieldOfView, trailer.ZoomedFov + 0.1f, trailer.ZoomOutFOV);
        // The fish's height is sampled here and compared four seconds later; a drop of more than 3
        // units shows it sinks during the sequence.
        float y = Play.Fish.transform.position.y;
        Play.Do("wait 4");
        Assert.True(Play.Fish.transform.position.y < y - 3);
        Play.Do("wait 15");
        Assert.All(trailer.fallStuff, f => Assert.InRange(f.transform.position.y, -1.5f, 1));
        // By now 43.5 s have passed since Y (3.5 + 4 + 15 + 21), and the falling objects must be
        // back at their recorded start positions with SurfaceStim off.
        Play.Do("wait 21");
        Assert.All(trailer.fallStuff, f => Assert.False(f.GetComponent<SurfaceStim>().enabled));
        Assert.Equal(trailer.fallStuffStartPos, trailer.fallStuff.Select(f => f.transform.position).ToArray());
        // U skips to the last shot, so the zoomed-out field of view and the end position are set
        // at once, with no wait.
        Play.Do("key U");
        Assert.Equal(trailer.ZoomOutFOV, cam.fieldOfView);
        Assert.Equal(trailer.EndCamPos, trailer.transform.localPosition);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheTrailerButtonsRunItAndResetTheWeather()
    {
        Play.Game("--editor-tools");
        Trailer trailer = Play.Find<Trailer>();
        Cloud[] clouds = trailer.TrailerWeather.GetComponentsInChildren<Cloud>();
        // A reset gives every cloud a new shape.
        Vector3[] shapes = clouds.Select(c => c.transform.localScale).ToArray();
        // A 0.2 s wait with no press shows the scales do not change by themselves, so any change
        // after TrailerButton1 comes from the reset.
        Play.Do("wait 0.2");
        Assert.Equal(shapes, clouds.Select(c => c.transform.localScale).ToArray());
        Play.Do("press TrailerButton1", "wait 0.2");
        Assert.All(clouds, (c, i) => Assert.NotEqual(shapes[i], c.transform.localScale));
        // TrailerButton0 starts the sequence, which begins at the zoomed position just as Y does.
        Play.Do("press TrailerButton0", "wait 0.2");
        Assert.Equal(trailer.ZoomedPos, trailer.transform.localPosition);
    }

    [Fact]
    public void PlayAllSoundsPlaysEveryClipOnceAndEmitsEveryParticleSystem()
    {
        Play.Open("--scene", "1", "--editor-tools");
        // The particle systems are collected before the wait, so the check covers those present as
        // the scene opens.
        ParticleSystem[] loaded = Object.FindObjectsOfType<ParticleSystem>();
        Play.Do("wait 0.2");
        PlayAllSounds player = Play.Find<PlayAllSounds>();
        // Assert.Equal compares element by element, so the one-shots must match the clip list in
        // order, each played once.
        Assert.Equal(player.sounds, player.GetComponent<AudioSource>().OneShots);
        Assert.All(loaded, p => Assert.True(p.Emitted > 0));
    }
}
