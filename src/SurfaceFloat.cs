/*
 * Eases the object's height toward SurfaceHeight times Multi minus offsetY with SmoothDamp over
 * smoothTime, and leaves x and z alone; at surface height 2 and the defaults it settles at 1.8.
 */
using UnityEngine;

public class SurfaceFloat : MonoBehaviour {

    Gameplay gameplay;
    float velocity;
    public float smoothTime = .4f;
    public float offsetY = .2f;
    public float Multi = 1;

#region Unity Functions
    void Awake() {
        gameplay = FindObjectOfType<Gameplay>();
    }
	
	void Update () {
        float newY = Mathf.SmoothDamp(transform.position.y, gameplay.SurfaceHeight * Multi - offsetY, ref velocity, smoothTime);
        Vector3 temp = transform.position;
        transform.position = new Vector3(temp.x, newY, temp.z);
    }
#endregion
}
