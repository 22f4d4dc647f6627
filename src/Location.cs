/*
 * Represents one dive site and switches it between surface and underwater states. Awake collects
 * the child background objects, object toggles, material swappers, water plane and weather. Select
 * makes it gameplay's CurrentLocation; Dive and Surface swap the ambience clip, clouds, toggled
 * objects and materials; SpawnBackgroundObject serves LevelSpawner.
 */
using UnityEngine;

public class Location : MonoBehaviour {

	private WaterPlane myPlane;
	private Weather weather;
	
	public AudioClip UnderwaterAmbience;
	public AudioClip SurfaceAmbience;
	private AudioSource aSource;
	
	private Gameplay gameplay;
	private DiveObjectToggle[] objectToggles;
	private DiveMaterialSwapper[] materialSwappers;
	
	private BackgroundObject[] backgroundObjects;
	
	// Init
	private void Awake(){
		backgroundObjects = GetComponentsInChildren<BackgroundObject>();
		gameplay = FindObjectOfType<Gameplay>();
		objectToggles = GetComponentsInChildren<DiveObjectToggle>();
		materialSwappers = GetComponentsInChildren<DiveMaterialSwapper>();
		aSource = GetComponent<AudioSource>();
		myPlane = GetComponentInChildren<WaterPlane>();
		weather = GetComponentInChildren<Weather>();
	}
	
	private void Start(){
	}
	
	public bool SpawnBackgroundObject(){
		// Picks one background object at random; if it is already in play, nothing spawns and
		// false is returned, so LevelSpawner retries on a later frame.
		int rand = Random.Range(0, backgroundObjects.Length);
		if(!backgroundObjects[rand].InGame){
			backgroundObjects[rand].Spawn();
			return true;
		}
		return false;
	}

	public void CloudFade(bool fadeIn){
		if (fadeIn) {
			weather.FadeIn();
		} else {
			weather.FadeOut();
		}
	}
	
	public void Select(){
		myPlane.Selected();
		myPlane.enabled = false;
		Debug.Log("Selected " + gameObject.name);
		// Weather positions reset only when the current location actually changes.
		if (gameplay.CurrentLocation != this) {
			gameplay.CurrentLocation = this;
			weather.ResetPositions();
		}
		gameplay.ToggleDiveArt(false);
	}
	
	public void Surface(){
		aSource.Stop();
		aSource.clip = SurfaceAmbience;
		aSource.Play();
		for (int i = 0; i < objectToggles.Length; i++) {
			// Surface shows the objects marked PreDiveObject and hides the rest; Dive does the
			// opposite.
			objectToggles[i].gameObject.SetActive(objectToggles[i].PreDiveObject);
		}

		weather.ShowClouds();

		for (int i = 0; i < materialSwappers.Length; i++) {
			materialSwappers[i].Surface();
		}
	}
	
	public void Dive(){
		aSource.Stop();
		aSource.clip = UnderwaterAmbience;
		aSource.Play();
		myPlane.enabled = true;
		weather.HideClouds();
		for (int i = 0; i < objectToggles.Length; i++) {
			objectToggles[i].gameObject.SetActive(!objectToggles[i].PreDiveObject);
		}
		
		for (int i = 0; i < materialSwappers.Length; i++) {
			materialSwappers[i].Dive();
		}
	}
	
	public void GameOver(){
		weather.ResetPositions();
	}
	
	public void SetVolume(float newVolume){
		aSource.volume = newVolume;
	}
}
