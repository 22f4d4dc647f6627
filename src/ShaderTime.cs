/*
 * Advances a time value by Speed per second and wraps it every 2π. The value goes either to the
 * global _PlayerWaveSpeed for all shaders or, only while visible, to this renderer's
 * _ScriptedTime. Wrapping keeps the value small however long the scene runs.
 */
using UnityEngine;

public class ShaderTime : MonoBehaviour {

	public float Speed = 5.3f;
	
	float limit = 2 * Mathf.PI;

	Renderer rend;

	int localShaderTime;
	int globalShaderTime;
	float myTime;

	public bool PlayerWaves;

	/// <summary>
	/// Sign of Speed, set in Awake; zero or negative Speed keeps -1, so the wrap works in the
	/// negative direction.
	/// </summary>
	float flipper = -1;

	void Awake()
	{
		if(Speed > 0)
			flipper = 1;

		localShaderTime = Shader.PropertyToID("_ScriptedTime");
		globalShaderTime = Shader.PropertyToID("_PlayerWaveSpeed");

		rend = GetComponent<Renderer>();
	}

	// Update is called once per frame
	void Update () {
		if(PlayerWaves){
			ControlTime();
			Shader.SetGlobalFloat(globalShaderTime, myTime);
		}
		else 
		{
			if(rend.isVisible)
			{
				ControlTime();
				// Renderer.material gives this object its own copy, so other users of the shared
				// material are unaffected.
				rend.material.SetFloat(localShaderTime, myTime);
			}
		}
	}

	void ControlTime()
	{
		myTime += (Time.deltaTime * Speed);

		// Example: Speed 5.3, myTime 6.2, deltaTime 0.02 gives 6.306, which is over 6.283 and
		// wraps to about 0.023. With negative Speed, values below -2π get 2π added.
		if(myTime * flipper > limit)
		{
			myTime -= (limit * flipper);
		}
	}
}
