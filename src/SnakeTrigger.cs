/*
 * Relays trigger contacts to the parent Snakefish: RetractSensor calls RetractTrigger, other
 * sensors pass the collider to AttackTrigger.
 */
using UnityEngine;

public class SnakeTrigger : MonoBehaviour
{
	bool retractSensor = false;

	Snakefish snakefish;

	void Start()
	{
		if (transform.name == "RetractSensor")
			retractSensor = true;
		snakefish = transform.parent.GetComponent<Snakefish>();
	}

	void OnTriggerEnter(Collider col)
	{
		if (retractSensor)
			snakefish.RetractTrigger();
		else
			snakefish.AttackTrigger(col);
	}
}
