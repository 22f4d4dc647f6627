/*
 * Emits one particle from every ParticleSystem in the scene on Awake, then plays one clip from
 * sounds per frame, in order, until each has played once.
 */
using UnityEngine;

public class PlayAllSounds : MonoBehaviour {

	public AudioClip[] sounds;
	int soundNr;
	bool playing = true;

	void Awake () {

		ParticleSystem[] bubbles = (ParticleSystem[])GameObject.FindObjectsOfType (typeof(ParticleSystem));

		for (int i = 0; i < bubbles.Length; i++) {
			bubbles[i].Emit (1);
		}
	}


	void Update () {

		if (playing) {
			GetComponent<AudioSource>().PlayOneShot (sounds [soundNr]);
			soundNr++;
			if (soundNr == sounds.Length) {
				playing = false;
			}
		}
	
	}
}
