/*
 * Runs an oxygen bubble that floats freely until the player swims into it. It then glides onto the
 * player's Inhalator, stays there and shrinks as the player's Oxygen drops, popping when it
 * bottoms out. NewPlayerCharacter must be called before use, since the player, target and snorkel
 * particles come from it. Spawn puts the bubble into play, and UnSpawn or Pop takes it out. A
 * child joint trails toward lagTarget each frame to give a lagging motion.
 */
using UnityEngine;

public class PickupBubble : MonoBehaviour {

	Vector3 offset = new Vector3 (0,-0.05f,0);
	/// <summary>
	/// Despite the names, lag is 0.45 at size 0 and 0.15 at size 1, so larger bubbles trail further
	/// behind.
	/// </summary>
	const float maxLag = 0.15f;
	const float minLag = 0.45f;
	const float scaleSpeed = 1.6f; 
	const string playerString ="Player";
	const string unspawnString ="UnspawnBox";
	const float minSize = 0.15f;
	public AudioClip PickupClip;
	ParticleSystem snorkelBubbles;
	public ParticleSystem bubbles;


	Gameplay gameplay;
	Material mat;
	PlayerFish player;
	Tank tank;
	AudioSource aSource;
	public bool InGame;

	Transform lagJoint;
	Transform lagTarget;
	float lag;
	Vector3 lagJointOldPos;

	Transform target;
	float scaleLerper;
	float moveLerper;
	bool stuck;
	bool moveToTarget;
	Quaternion startRot;
	int wobbleHash;
	float startWobble;
	bool swelling;
	float oxySize;
	float actualSize;
	Vector3 scaleSize;
	bool pickedUp;

	void Awake () {
		aSource = gameObject.GetComponent<AudioSource> ();
		mat = transform.FindChild ("bubbleMesh").GetComponent<Renderer> ().material;
		wobbleHash = Shader.PropertyToID ("_Wobble");
		startWobble = mat.GetFloat (wobbleHash);
		gameplay = GameObject.FindObjectOfType<Gameplay> ();
		lagJoint = transform.FindChild ("joint1/joint2");
		lagTarget = transform.FindChild ("joint1/lagTarget");
		lagJointOldPos = lagTarget.position;


		bubbles = GameObject.Find ("BubbleBubbles").GetComponent<ParticleSystem> ();

		startRot = transform.rotation;
	}

	void Start () {
		tank = GameObject.FindObjectOfType<Tank>();

	}

	void LateUpdate () {

		if (InGame) { 
			
			actualSize = transform.localScale.x;
			// Oxygen maps to held size: 100 gives 0.8 and a scaleSize of 0.95. Oxygen of 20 or
			// below gives oxySize 0 or less, which pops a held bubble.
			oxySize = (player.Oxygen-20f)/100f;
			lag = Mathf.Lerp (minLag, maxLag, actualSize);
			scaleSize = Vector3.one * (oxySize+minSize);
			aSource.panStereo = ScreenToWorldHelper.AudioPan (transform.position.z);
			if (moveToTarget) {
				// moveLerper reaches 1 after half a second; lerping from the current position each
				// frame draws the bubble onto the target.
				moveLerper += Time.deltaTime * 2f;
				transform.position = Vector3.Lerp (transform.position, target.position + offset, moveLerper);
				transform.rotation = Quaternion.Lerp (transform.rotation,Quaternion.identity, moveLerper);
				transform.localScale = Vector3.Lerp (Vector3.one, scaleSize, moveLerper);
				mat.SetFloat (wobbleHash,Mathf.Lerp (startWobble, 0f, moveLerper));
				if (moveLerper >= 1) {
					moveToTarget = false;
					stuck = true;
				}
			}
		
			else if (stuck && player.Alive) { 
				transform.position = target.position + offset;
				if (swelling)
				{ 
					// Swelling goes from minSize to the oxygen size in about 0.625 seconds.
					scaleLerper += Time.deltaTime * scaleSpeed;
					transform.localScale = Vector3.Lerp (Vector3.one* minSize, scaleSize, scaleLerper);
					
					if (scaleLerper >= 1) 
						swelling = false;
				}
				
				else { 
					transform.localScale = scaleSize;
					if (oxySize <= 0) {
						Pop ();
						snorkelBubbles.Emit (1);
					}
				}
			}
		
			if (stuck || moveToTarget) { 
				lagJoint.position = Vector3.Lerp (lagJointOldPos, lagTarget.position, lag);
			}
		
			else if (!gameplay.InGameCheck(transform.position)){
				UnSpawn ();
			}


			// Saved after moving, so the next frame's lerp starts from where the joint ended.
			lagJointOldPos = lagJoint.position;
		}
	}

	public void UnSpawn () {
		stuck = false;
		moveToTarget = false;
		swelling = false;
		InGame = false;
		transform.position = Vector3.forward * 70f;
		lagJoint.position = lagTarget.position;
		pickedUp = false;
		// Clears the player's reference only when it points at this bubble.
		if (player && this == player.CurrentBubble) {
			player.CurrentBubble = null;
		}
	}

	public void Pop() { 
		if (InGame) {
			aSource.pitch = 2f -actualSize;
			aSource.Play ();

			// The particle count scales with size above minSize: a size of 0.95 gives 0.8 times
			// 30, or 24 particles. The pitch rises as the bubble shrinks.
			int bubbleCount = Mathf.RoundToInt(Mathf.Lerp (0,30, actualSize-minSize));
			bubbles.transform.position = lagJoint.position;
			bubbles.transform.localScale = Vector3.one * transform.localScale.x;
			bubbles.Emit (bubbleCount);
			UnSpawn ();
		}
	}

	public void Spawn (bool fromPipe,bool firstBubble) { 
		if (fromPipe) {
			transform.rotation = Quaternion.identity;
			transform.position = target.position + offset;
			// The first pipe bubble starts at full scale with its joint 3 units below, so it
			// swings up; later ones swell from minSize.
			if (firstBubble) {
				transform.localScale = Vector3.one;
				swelling = false;
				lagJoint.position = lagTarget.position + Vector3.down * 3f;
				lagJointOldPos = lagJoint.position;
			}
			else {
				swelling = true;
				lagJoint.position = lagTarget.position;
				lagJointOldPos = lagTarget.position;
			}
			stuck = true;
			mat.SetFloat (wobbleHash, 0);
		}
		else { 
			swelling = false;
			stuck = false;
			transform.localScale = Vector3.one;
			mat.SetFloat (wobbleHash, startWobble);
			transform.rotation = startRot;
			lagJoint.position = lagTarget.position;
			lagJointOldPos = lagTarget.position;
		}
		aSource.pitch =1f;
		moveToTarget = false;
		scaleLerper = 0;
		moveLerper = 0;
		InGame = true;
	}

	void PickedMeUp () {
		// Any bubble already held is popped first, and oxygen is refilled to 100.
		if (player.CurrentBubble) { 
			player.CurrentBubble.Pop ();
		}
		pickedUp = true;
		player.CurrentBubble = this;
		moveToTarget = true;
		player.Oxygen = 100;
		aSource.pitch =1f;
		aSource.PlayOneShot (PickupClip);
	}



	void OnTriggerEnter (Collider col) {
		// A pickup needs the tank inactive, a live player, the Player tag and a bubble not yet
		// picked up. Any other contact while in game pops the bubble unless the player holds it.
		bool playerTouch = (!tank.Active && player && player.Alive && !pickedUp && col.CompareTag (playerString) && player.CurrentBubble != this);
		bool playerAlreadyHoldingMe =(player && player.CurrentBubble == this) ;

		if (playerTouch){
			PickedMeUp ();
		}
		else if (!playerAlreadyHoldingMe && InGame)
		{ 
			Pop ();
			aSource.Play ();
		}
	}

	public void NewPlayerCharacter (PlayerFish newPlayer) {
		player = newPlayer;
		target = newPlayer.Inhalator;
		snorkelBubbles = target.GetComponentInChildren<ParticleSystem> ();
		bubbles.Clear ();
	}
}
