/*
 * Plays the particle bursts and sounds for the camera passing through the water surface;
 * CameraController calls Dive on the way down and Resurface on the way up.
 */
using UnityEngine;

public class CameraSurfaceEffect: MonoBehaviour{

	private ParticleSystem diveBubbles;
	private ParticleSystem splash;

	public AudioClip DiveClip;
	public AudioClip ResurfaceClip;

	private AudioSource aSource;
    private ParticleSystem diveBokehBubbles;

	void Awake(){
		splash=transform.FindChild("Splash").GetComponent<ParticleSystem>();
		aSource=GetComponent<AudioSource>();

		// Unparenting leaves the splash at a fixed place in the world instead of moving with this
		// object.
		splash.transform.parent=null;

		diveBubbles=GameObject.Find("DiveBubbles").GetComponent<ParticleSystem>();
        diveBokehBubbles=GameObject.Find("DiveBokehBubbles").GetComponent<ParticleSystem>();

	}

	void Start(){

	}

	public void Resurface(){
		
		splash.Play();
		aSource.PlayOneShot(ResurfaceClip);

	}

	public void Dive(){

		diveBubbles.Play();
        diveBokehBubbles.Play();
		aSource.PlayOneShot(DiveClip);

	}


}
