/*
 * Drives an enemy that bites the player: Spawn arms it, a sensor child reports contacts through
 * AttackTrigger, and Attack opens the mouth and starts the attack animation. GotPlayer kills the
 * player, ClosedMouth hides the mouth unless the player was caught, and RetractTrigger makes it
 * back away. UnSpawn resets every flag, parks it at z 55 and deactivates it. NewPlayerCharacter
 * must set player before it is armed, since Update and AttackTrigger read it.
 */
using UnityEngine;

public class Snakefish : MonoBehaviour
{
	private Animator anim;
	public AudioClip BiteClip;
	PlayerFish player;
	GameObject mouth;
	bool canAttack;
	const float triggerMoveFactor = 0.2f;
	const string playerString = "Player";
	Gameplay gameplay;
	bool retract = false;
	ParticleSystem retractBubbles;
	AudioSource aSource;
	bool gotPlayer = false;
	Transform trigger;
	Vector3 triggerStartPos;
	public bool InGame;
	int attack = Animator.StringToHash("Attack");
	int hit = Animator.StringToHash("Hit");

	void Awake()
	{
		mouth = transform.FindChild("head/Mouth").gameObject;
		aSource = GetComponent<AudioSource>();
		trigger = transform.FindChild("Sensor");
		triggerStartPos = trigger.localPosition;
		anim = GetComponent<Animator>();
		gameplay = FindObjectOfType<Gameplay>();
		retractBubbles = transform.FindChild("RetractBubbles").GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (InGame) {
			aSource.panStereo = ScreenToWorldHelper.AudioPan (transform.position.z);
			// Leaving the play area unspawns it, even in the middle of an attack.
			if (!gameplay.InGameCheck(transform.position))
				UnSpawn ();
			// While armed, the sensor is offset along local up by player.DivingSpeed()*0.2; a
			// speed of 10 moves it 2 units.
			if (canAttack)
				trigger.localPosition = triggerStartPos + Vector3.up * 
						player.DivingSpeed() * triggerMoveFactor;
			// Retreats at 20 units per second until unspawned.
			if (retract)
				transform.Translate(Vector3.back * Time.deltaTime * 20);
		}
	}

	public void AttackTrigger(Collider col)
	{
		// canAttack is cleared by Attack, so the snakefish bites at most once per Spawn, and only at
		// the player.
		if (canAttack && col.CompareTag(playerString) && !player.Cought && !player.Invincible) 
			Attack();
	}

	void Attack()
	{
		mouth.SetActive(true);
		anim.SetBool(attack, true);
		canAttack = false;
		aSource.Play();
	}

	public void ClosedMouth()
	{
		// After a catch the mouth stays active until UnSpawn.
		if (!gotPlayer) 
			mouth.SetActive(false);
	}

	public void RetractTrigger()
	{
		retract = true;
		retractBubbles.Emit(20);
		aSource.Play();
	}

	public void GotPlayer()
	{
		player.Die (false, false, 25f);
		anim.SetFloat(hit, 1f);
		aSource.PlayOneShot(BiteClip);
		gotPlayer = true;
	}

	public void Spawn()
	{
		canAttack = true;
		InGame = true;
		anim.SetFloat(hit,0);
	}

	public void UnSpawn()
	{
		gotPlayer = false;
		mouth.SetActive(false);
		InGame = false;
		canAttack = false;
		anim.SetBool(attack,false);
		retract = false;
		transform.position = Vector3.forward * 55;
		gameObject.SetActive(false);
	}

	public void NewPlayerCharacter (PlayerFish newPlayer)
	{
		player = newPlayer;
	}

}
