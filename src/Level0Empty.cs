/*
 * On start, immediately loads scene index 1 with no other setup.
 */
using Kakera;
using UnityEngine;

public class Level0Empty : MonoBehaviour
{
	void Start () {
		Application.LoadLevel (1);
	}
}
