/*
 * Number of copies of this object that LevelSpawner instantiates at startup.
 */
using Kakera;
using UnityEngine;

public class LevelObject : MonoBehaviour
{
	public int Amount = 5;
}
