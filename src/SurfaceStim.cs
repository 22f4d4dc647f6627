using UnityEngine;

/// <summary>
/// Scrolls back and forth between z = -Dist and z = Dist, flipping 180 degrees at each end.
/// </summary>
public class SurfaceStim : MonoBehaviour {

	public float ScrollSpeed = 2;
	public float Dist = 3;

	Vector3 flip;
	bool goingRight;

#region Unity Functions
	void Start () {
		flip = new Vector3(0, 180, 0);
		// An object placed facing 180 degrees starts out heading toward -z, so it turns at -Dist
		// first; any other starts toward +z.
		if(transform.localEulerAngles.y != 180) {
			goingRight = true;
		}
	}

	void Update () {
		// Translate is local, so the 180 degree flip reverses the world direction of travel.
		transform.Translate(Vector3.forward * Time.deltaTime * ScrollSpeed);
		if(transform.position.z > Dist && goingRight) {
			Turn();
		} else if(transform.position.z < -Dist && !goingRight) {
			Turn();
		}
	}
#endregion

	void Turn() {
		if(goingRight) {
			transform.localEulerAngles = flip;
			goingRight = false;
		} else {
			transform.localEulerAngles = Vector3.zero;
			goingRight = true;
		}
	}
}
