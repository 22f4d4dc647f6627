/*
 * Restarts a bubble burst on Dive and from then on moves the particle object to the current player
 * every frame.
 */
using UnityEngine;

public class DiveEffect : MonoBehaviour {
    private Transform player;
    private ParticleSystem diveBubbles;
    public bool show;

    void Awake() {
        diveBubbles = transform.GetComponent<ParticleSystem>();
    }

    void Update() {
        if (show) {
            transform.position = player.position;
        }
    }

    public void Dive() {
        // Stopping before playing restarts the burst even while it is still running.
        diveBubbles.Stop();
        diveBubbles.Play();
        show = true;
    }

    public void NewPlayerCharacter(PlayerFish newPlayer) {
        player = newPlayer.transform;
    }
}
