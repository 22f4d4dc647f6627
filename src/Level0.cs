using System;
using System.Collections;
using UnityEngine.SocialPlatforms;
using Kakera;
using UnityEngine;

/// <summary>
/// Start-up scene: restarts the gyroscope, signs in to the game service and then loads scene 1.
/// </summary>
public class Level0 : MonoBehaviour
{
	public ScreenFader Fader;
	public Texture Blue;
	
	//for logging in
	public const string UseGC = "UseGC";
	
	//Calibration
	Gyroscope gyro;
	
	private bool triedToAuthenticate;
	private const float timer = 6f;
	
	void Awake(){
		gyro = Input.gyro;
	}

	private void Start ()
	{
		// Toggling off then on restarts the gyroscope so it begins from a fresh state.
		gyro.enabled = false;
		gyro.enabled = true;
		
		Fader.Fade(false, 0, 1);
		
		// Sign-in is on by default; a stored 0 turns it off.
		if(!PlayerPrefs.HasKey(UseGC)){
			PlayerPrefs.SetInt(UseGC, 1);
		}
		
		if (PlayerPrefs.GetInt(UseGC) != 0) {
			Social.localUser.Authenticate (ProcessAuthentication);
		} else {
			triedToAuthenticate = true;
		}
	}
	
	private void Update() {
		// Waits for both a finished sign-in attempt and at least six seconds of play time.
		if (triedToAuthenticate && (Time.time > timer)) {
			// Cleared first so the load is only started once.
			triedToAuthenticate = false; // Hack to avoid infinite loading
			Fader.GetComponent<GUITexture>().texture = Blue;
			Fader.Fade(true, 0, 0.5f);
			StartCoroutine(LoadGame());
		}
	}
	
	private IEnumerator LoadGame (){
		yield return new WaitForSeconds (0.5f);
		Application.LoadLevel (1);
	}

	// This function gets called when the authentication process completes
	void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Authenticated GC on level 0");
		} else {
			Debug.Log ("Failed to authenticate GC on level 0");
		}
		triedToAuthenticate = true;
	}
}
