/*
 * Recycles a background prop: Spawn puts it at SpawnerTarget plus its scene offset, sometimes
 * mirrored in z, and Update scrolls it once a camera has seen it, parking it at z 170 again when
 * it leaves view.
 */
using UnityEngine;

public class BackgroundObject : MonoBehaviour {
	
	public bool InGame = false;
	public bool Vertical = false; //If this object is vertical or horizontal
	public bool Flippable = false;
	public float ScrollSpeed = 2.0f;
	
	private Transform spawnPoint;
	private Vector3 flip = new Vector3 (0, 180, 0);
	private Vector3 spawnOffset;
	
	private bool seen = false; //have we seen this object this run
	
	void Awake () {
		spawnPoint = GameObject.Find("SpawnerTarget").transform;
		// The offset is taken from the scene layout, so each Spawn reproduces it relative to the
		// spawner.
		spawnOffset = transform.position - spawnPoint.position;
	}
	
	void Start () {
		Unspawn ();
	}
	
	void Update () {
		if (InGame) {
			// Until first seen it neither moves nor unspawns, so a prop spawned out of view stays
			// where it was placed.
			if (seen) {
				if (Vertical) {
					transform.Translate (Vector3.down * Time.deltaTime * ScrollSpeed, Space.World);
				} else {
					// Local forward, so the 180-degree turn Spawn gives props on positive z
					// reverses their world direction.
					transform.Translate (Vector3.forward * Time.deltaTime * ScrollSpeed);
				}
				
				if (!GetComponent<Renderer>().isVisible) {
					Unspawn ();
				}
				
			} else {
				if (GetComponent<Renderer>().isVisible) {
					seen = true;
				}
			}
		}
	}
	
	void Unspawn () {
		// Parking position used while not in game.
		transform.position = Vector3.forward * 170;
		InGame = false;
	}
	
	public void Spawn () {
		transform.position = spawnPoint.position + spawnOffset;
		
		if (Flippable) {
			float whichDirection = UnityEngine.Random.value;
			// Flippable props land on the mirrored z side about half the time.
			if (whichDirection >= 0.5f) {
				transform.position = new Vector3 (transform.position.x, 
				                                  transform.position.y, 
				                                  -transform.position.z);
			} 
		} 
		
		// Props on negative z face with zero rotation, the rest are turned 180 degrees about y.
		if (transform.position.z < 0){
			transform.localEulerAngles = Vector3.zero;
		} else {
			transform.localEulerAngles = flip;
		}

		seen = false;

		InGame = true;
	}
}
