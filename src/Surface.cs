/*
 * Bobs this object up and down as a sine of time scaled by WaveStrength, then publishes that
 * height as the global shader float Surface and to Gameplay.SurfaceHeight.
 */
using UnityEngine;

public class Surface : MonoBehaviour {
	public float WaveStrength = 0.5f;
	Gameplay gameplay;
	float surfaceHeight;
	int surfaceHash;

	void Awake()
	{
		gameplay =  FindObjectOfType<Gameplay>();
		surfaceHash = Shader.PropertyToID("Surface");
	}

	void Update () 
	{
		surfaceHeight = Mathf.Sin(Time.time) * WaveStrength;
		transform.position = new Vector3(transform.position.x, surfaceHeight, 0);
		Shader.SetGlobalFloat (surfaceHash, surfaceHeight);
		gameplay.SurfaceHeight = surfaceHeight;
	}
}
