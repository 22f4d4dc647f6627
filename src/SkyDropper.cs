/*
 * Spawns falling objects above the play area, each with a splash effect attached as a child and
 * handed over through Setup. Both drop methods first start the PauseDuringSkyDrop coroutine on the
 * Gameplay object. They then place objects at this dropper's x and y, varying only z across the
 * world-space screen width measured in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkyDropper : MonoBehaviour 
{
	public float  DropDelay = 0.2f,
		SingleRandomRange = 0.8f;
	public FallSplash Splash;
	public FallToSurface[] FallingStuff;
	public bool RandomPos = false;

	List<Vector3> positions;
	float width;
	public const string dropNow = "Drop";
	const string unSpawn = "UnSpawn";
	Gameplay gamePlay;
	Friends friends;

	void Awake()
	{
		width = ScreenToWorldHelper.Width(transform.position.x);
		gamePlay = FindObjectOfType<Gameplay> ();
	}

	public FallToSurface DropSingle(int dropIndex, float pauseTime)
	{
		gamePlay.StartCoroutine (gamePlay.PauseDuringSkyDrop (pauseTime));

		// Random z within plus or minus width*SingleRandomRange/2; for example, width 10 and range
		// 0.8 give -4 to 4.
		Vector3 position = new Vector3 (transform.position.x, transform.position.y,
		 width * SingleRandomRange / 2 * Random.Range(-1f, 1f));
		FallToSurface stuff= Instantiate(FallingStuff [dropIndex]);
		stuff.transform.position = position;
		FallSplash splashy = Instantiate (Splash);
		splashy.transform.parent = stuff.transform;
		splashy.transform.localPosition = Vector3.zero;
		stuff.Setup (splashy);
		stuff.Drop ();
		return stuff;
	}

	public void DropRow(int amount, float pauseTime)
	{
		gamePlay.StartCoroutine (gamePlay.PauseDuringSkyDrop (pauseTime));

		positions = new List<Vector3> (amount);
		for (int i = 0; i < amount; i++) {
			// Evenly spaced z from -width/2 to width/2; for example, width 10 and amount 3 give
			// -5, 0 and 5.
			positions.Add (new Vector3 (transform.position.x, transform.position.y, -width / 2 + i * width / (amount - 1)));
		}

		for (int i = 0; i < amount; i++) {
			Vector3 position;

			if (RandomPos) {
				// The chosen slot is removed, so each slot is used once, in shuffled order.
				int rand = Random.Range (0, positions.Count);
				position = positions [rand];
				positions.Remove (positions [rand]);
			} else 
				position = positions [i];

			FallToSurface stuff = Instantiate(FallingStuff [0]);
			stuff.transform.position = position;
			FallSplash splashy = Instantiate (Splash);
			splashy.transform.parent = stuff.transform;
			splashy.transform.localPosition = Vector3.zero;
			stuff.Setup (splashy);
			// Staggered drops: item i falls after DropDelay*i, so 0, 0.2 and 0.4 seconds for three
			// items.
			stuff.Invoke (dropNow, DropDelay * i);
		}

	}
}
