/*
 * Every frame, moves this object to the gameplay surface height with z zeroed and x kept.
 */
using Kakera;
using UnityEngine;

public class LockOnSurface : MonoBehaviour
{
	private Gameplay gameplay;

	private void Awake ()
	{
		gameplay = FindObjectOfType<Gameplay> ();
	}
	
	private void Update ()
	{
		transform.position = new Vector3 (transform.position.x, gameplay.SurfaceHeight, 0);
	}
}
