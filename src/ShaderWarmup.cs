using UnityEngine;

public class ShaderWarmup : MonoBehaviour
{
	public ShaderVariantCollection Vars;

	// Use this for initialization
	void Start () {
		// Compiles the listed variants up front to avoid hitches the first time they are used.
		if(Vars)
			Vars.WarmUp();
    }
}
