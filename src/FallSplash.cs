/*
 * Plays the splash particles at the given surface point along with the splash clip, pitched at
 * random between Pitch.x and Pitch.y.
 */
using UnityEngine;

public class FallSplash : MonoBehaviour {

    ParticleSystem splash;
    AudioSource aSource;
    public AudioClip SplashClip;
    public Vector2 Pitch;

    void Awake() {
        splash = transform.FindChild("Splash").GetComponent<ParticleSystem>();
        aSource = GetComponent<AudioSource>();
    }

    public void Splash(Vector3 surfacePos) {
        splash.transform.position = surfacePos;
        splash.Play();
        aSource.pitch = Random.Range(Pitch.x, Pitch.y);
        aSource.PlayOneShot(SplashClip);
    }
}
