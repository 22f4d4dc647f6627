using UnityEngine;

/// <summary>
/// An owned character at the surface: it swims to and fro once it has landed, and talks.
/// </summary>
public class Friend : MonoBehaviour
{
    public int ShopIndex;
    public AudioClip SpeakClip;

    Eye eye;
    AudioSource aSource;
    SurfaceStim swim;

    void Awake()
    {
        eye = GetComponentInChildren<Eye>();
        aSource = GetComponent<AudioSource>();
        swim = GetComponent<SurfaceStim>();
        // Still while it falls.
        swim.enabled = false;
    }

    public void Dropped()
    {
        swim.enabled = true;
        Speak(true);
    }

    /// <summary>
    /// The mouth moves for as long as the clip lasts; sound false keeps it silent.
    /// </summary>
    public void Speak(bool sound)
    {
        StartCoroutine(eye.Speak(SpeakClip.length));
        if (sound)
            aSource.PlayOneShot(SpeakClip);
    }

    public void StopAI()
    {
        swim.enabled = false;
    }
}
