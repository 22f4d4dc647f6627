/*
 * Spawns pooled hazards, pickups, coins and background objects as the SpawnerTarget descends. Each
 * frame the target's y is compared with per-category "last height" markers, which move down by a
 * fixed density after each spawn. Awake instantiates the LevelObjects copies and sorts the scene's
 * pooled objects into arrays, and Start calls ResetAll to set the markers and clear the pools.
 * Update gives each ItemDensity of descent one item slot, offered in turn to a big coin, a bubble,
 * a pickup, a coin and finally an enemy. Levels advance with gameplay points and set ItemDensity
 * and which enemy types are available, through arrays indexed by level.
 */
using System.Collections.Generic;
using Kakera;
using UnityEngine;

public class LevelSpawner : MonoBehaviour {
	
	public float ItemDensity = 10f;
	public Coin[] BigCoins;
	public float[] BigCoinsDepth;
	
	public LevelObject[] LevelObjects;
	public float BubbleDensity = 90f;
	public float PickupDensity = 300f;
	public float CoinDensity = 120f;
	public float BackgroundDensity = 20f;
	public int DepthPerLevel = 10;
	private float tankChance = 0.5f;
	
	//random density variance
	private float coinRandom;
	private float pickupRandom;
	
	private const float snakefishMargin = 9f;
	private const float jellyMargin = 3.5f;
	private const float bubbleMargin = 3f;
	private const float eelMargin = 5f;
	private const float coinMargin = 3f;
	private const float pickupMargin = 3f;
	private const float pufferMargin1 = 5f;
	private const float pufferMargin2 = 4f;
	
	private AudioSource aSource;
	
	public float[] EnemyDensities;
	public bool[] BlueJellyAv;
	public bool[] RedJellyAv;
	public bool[] SnakeAv;
	public bool[] EelAv;
	public bool[] PufferAv1;
	public bool[] PufferAv2;
	
	private ParticleSystem levelBubbles;
	private ParticleSystem levelBokehBubbles;
	
	private Transform spawnerTarget;
	private float lastItemHeight;
	private float lastBubbleHeight;
	private float lastPickupHeight;
	private float lastBackgroundHeight;
	private float lastCoinHeight;
	
	private Transform moveThis;
	private Gameplay gameplay;
	private Torpedo torpedo;
	private Tank tank;
	private Coin coin;
	
	//possible spawned objects
	private Jellyfish[] redJellys;
	private Jellyfish[] blueJellys;
	private int redJellyCounter = 0;
	private int blueJellyCounter = 0;
	private Snakefish[] snakes;
	private int snakeCounter = 0;
	private PickupBubble[] bubbles;
	private int bubbleCounter = 0;
	private Eel[] eels;
	private int eelCounter = 0;
	private Puffer[] puffers1;
	private Puffer[] puffers2;
	private int pufferCounter1 = 0;
	private int pufferCounter2 = 0;
	private PufferBloated[] bloated;
	private int bloatedCounter = 0;
	
	private int level;
	private int maxLevel;
	private float target;

	private PlayerFish player;

	void Awake ()
	{

		//Instantiate all the objects from the level spawner.
		for (int i = 0; i < LevelObjects.Length; i++) {
			// Instantiation happens before the FindObjectsOfType calls below, so these copies join
			// the pools found there.
			for (int j = 0; j < LevelObjects[i].Amount; j++) {
				LevelObject temp = Instantiate (LevelObjects [i]);
				temp.transform.parent = transform;
			}
		}
		aSource = GetComponent<AudioSource>();
		
		//Locate all of the scene objects.
		Coin[] allCoins = FindObjectsOfType<Coin>();
		for (int i = 0; i < allCoins.Length; i++) {
			// If several coins have value 1, the last one found becomes the single regular coin.
			if(allCoins[i].Value == 1){
				coin = allCoins[i];
			}
		}
		spawnerTarget = GameObject.Find ("SpawnerTarget").transform;
		snakes = FindObjectsOfType<Snakefish> ();
		bloated = FindObjectsOfType<PufferBloated> ();
		bubbles = FindObjectsOfType<PickupBubble> ();
		eels = FindObjectsOfType<Eel> ();

		// EnemyDensities sets the highest level; the availability arrays need at least as many
		// entries, since they are indexed by level.
		maxLevel = EnemyDensities.Length - 1;
		levelBubbles = GameObject.Find ("LevelBubbles").GetComponent<ParticleSystem> ();
		levelBokehBubbles = GameObject.Find ("LevelBokehBubbles").GetComponent<ParticleSystem> ();
		gameplay = FindObjectOfType<Gameplay> ();
		torpedo = FindObjectOfType<Torpedo> ();
		tank = FindObjectOfType<Tank> ();
		
		Jellyfish[] allJellys = FindObjectsOfType<Jellyfish>();
		List<Jellyfish> tempJR = new List<Jellyfish>();
		List<Jellyfish> tempJB = new List<Jellyfish>();
		for (int i = 0; i < allJellys.Length; i++) {
			if(allJellys[i].Harmless){
				tempJB.Add(allJellys[i]);
			}else{
				tempJR.Add(allJellys[i]);
			}
		}
		blueJellys = tempJB.ToArray();
		redJellys = tempJR.ToArray();
		tempJR.Clear();
		tempJB.Clear();
		
		Puffer[] allPuffers = FindObjectsOfType<Puffer>();
		List<Puffer> temp1 = new List<Puffer>();
		List<Puffer> temp2 = new List<Puffer>();
		for (int i = 0; i < allPuffers.Length; i++) {
			if(allPuffers[i].ColorShifted){
				temp2.Add(allPuffers[i]);
			}else{
				temp1.Add(allPuffers[i]);
			}
		}
		puffers2 = temp2.ToArray();
		puffers1 = temp1.ToArray();
		temp1.Clear();
		temp2.Clear();
	}

	void Start ()
	{	
		ResetAll();
	}

	void Update ()
	{	
		target = spawnerTarget.position.y;

		// Which pickups and entities to spawn
		if (target < lastBackgroundHeight - BackgroundDensity) {
			SpawnBackgroundObject();
		}
		if (target < lastItemHeight - ItemDensity) {
			// The first spawner that succeeds takes this slot; an enemy is tried only when the
			// other four all decline.
			if (SpawnBigCoin()) {
			}else if (SpawnBubble ()) {
			}else if (SpawnPickup ()) {
			}else if (SpawnCoin ()) {
			}else {
				SpawnEnemy();
			}
			// The marker moves one step per frame. With marker 0, density 10 and a sudden target
			// of -35, slots open on three frames in a row (markers -10, -20, -30), then stop.
			lastItemHeight -= ItemDensity;
		}
		// Equality means that with DepthPerLevel 10 the level changes when points reach exactly
		// 10, 20, 30; past maxLevel, SetLevel ignores the request.
		if (gameplay.Points == DepthPerLevel * (level + 1)) {
			SetLevel(level + 1);
		}
	}
	
	private bool SpawnCoin(){
		// coinRandom brings the threshold up to half a density earlier: with CoinDensity 120,
		// marker 0 and coinRandom 30, the coin spawns once the target passes -90, and the marker
		// moves to -120.
		if (!coin.InGame && target < (lastCoinHeight - CoinDensity + coinRandom)) {
			coin.transform.position = new Vector3(0, spawnerTarget.position.y, Rand (coinMargin));
			coin.Spawn();
			lastCoinHeight -= CoinDensity;
			coinRandom = UnityEngine.Random.Range(0, CoinDensity / 2f);
			return true;
		}
		return false;
	}
	
	private bool SpawnBigCoin(){
		for (int i = 0; i < BigCoins.Length; i++) {
			if (!BigCoins[i].BigAndSpawned && !BigCoins[i].InGame) {
				bool spawn = false;
				// Each of the first three big coins appears once its stored achievement value is 0
				// and points exceed its depth minus 2, e.g. depth 50 triggers from 49 points;
				// BigAndSpawned blocks a repeat until ResetAll.
				if(i == 0 && PlayerPrefs.GetInt(APGameCenterManager.BigCoinAchievement1) == 0 && gameplay.Points > BigCoinsDepth[i] - 2){
					spawn = true;
				}else if(i == 1 && PlayerPrefs.GetInt(APGameCenterManager.BigCoinAchievement2) == 0 && gameplay.Points > BigCoinsDepth[i] - 2){
					spawn = true;
				}else if(i == 2 && PlayerPrefs.GetInt(APGameCenterManager.BigCoinAchievement3) == 0 && gameplay.Points > BigCoinsDepth[i] - 2){
					spawn = true;
				}
				if (spawn) {
					BigCoins[i].transform.position = new Vector3(0, spawnerTarget.position.y, Rand (coinMargin));
					BigCoins[i].Spawn();
					BigCoins[i].BigAndSpawned = true;
					return true;
				}
			}
		}
		return false;
	}
	
	private void SpawnBackgroundObject(){
		if (gameplay.CurrentLocation.SpawnBackgroundObject()) {
			// The marker stays put when the chosen object is busy, so the next frame tries again
			// with a new random pick.
			lastBackgroundHeight -= BackgroundDensity;
		}
	}

	private void SpawnEnemy(){
		float chance = UnityEngine.Random.value;
		int numSpawns = 0;
		float blueChance = 0f, redChance = 0f, eelChance = 0f, snakeChance = 0f, pufferChance1 = 0f, pufferChance2 = 0f;
		
		//Depending on which items are available at a particular depth, each item gets a share of the pie to be chosen...
		if(BlueJellyAv[level]){
			numSpawns++;
		}
		if(RedJellyAv[level]){
			numSpawns++;
		}
		if(EelAv[level]){
			numSpawns++;
		}
		if(SnakeAv[level]){
			numSpawns++;
		}
		if(PufferAv1[level]){
			numSpawns++;
		}
		if(PufferAv2[level]){
			numSpawns++;
		}
		if(BlueJellyAv[level]){
			blueChance = (1f / numSpawns);
		}
		if(RedJellyAv[level]){
			redChance = (1f / numSpawns);
		}
		if(EelAv[level]){
			eelChance = (1f / numSpawns);
		}
		if(SnakeAv[level]){
			snakeChance = (1f / numSpawns);
		}
		if(PufferAv1[level]){
			pufferChance1 = (1f / numSpawns);
		}
		if(PufferAv2[level]){
			pufferChance2 = (1f / numSpawns);
		}

		// If the pick's next pooled item is busy, the later checks are tried, though they fail
		// unless chance also lies in their range and their type is available at this level.
		if (chance < blueChance && !blueJellys[blueJellyCounter].InGame) {
			SpawnBlueJelly();
		} else if (chance < (blueChance + redChance) && RedJellyAv[level] && !redJellys[redJellyCounter].InGame) {
			SpawnRedJelly ();
		} else if (chance < (blueChance + redChance + eelChance) && EelAv[level] && !eels[eelCounter].InGame) {
			SpawnEel ();
		} else if (chance < (blueChance + redChance + eelChance + snakeChance) && SnakeAv[level] && !snakes[snakeCounter].InGame) {
			SpawnSnake ();
		} else if (chance < (blueChance + redChance + eelChance + snakeChance + pufferChance1) && PufferAv1[level] && !puffers1[pufferCounter1].InGame) {
			SpawnPuffer (false);
		} else if (chance < (blueChance + redChance + eelChance + snakeChance + pufferChance1 + pufferChance2) && PufferAv2[level] && !puffers2[pufferCounter2].InGame) {
			SpawnPuffer (true);
		} else {
			// Reached when nothing is available at this level, or when the picked type and every
			// later type in range are busy.
			Debug.Log ("Could not spawn an enemy");
		}
	}

	private void SpawnRedJelly ()
	{
		// The caller has already checked InGame; the jelly is placed at the target depth with a
		// random z within ±3.5.
		Vector3 addition = ((Vector3.forward * Rand (jellyMargin)));
		moveThis = redJellys[redJellyCounter].transform;
		moveThis.position = new Vector3 (0,spawnerTarget.position.y,0) + addition;
		redJellys [redJellyCounter].Spawn ();
		redJellyCounter++;
		// Pools are used round-robin, with the counter wrapping to 0 at the end of the array.
		if (redJellyCounter == redJellys.Length) {
			redJellyCounter = 0;
		}
	}

	private void SpawnBlueJelly(){
		Vector3 addition = ((Vector3.forward * Rand (jellyMargin)));
		moveThis = blueJellys[blueJellyCounter].transform;
		moveThis.position = new Vector3 (0,spawnerTarget.position.y,0) + addition;
		blueJellys [blueJellyCounter].Spawn ();
		blueJellyCounter++;
		if (blueJellyCounter == blueJellys.Length) {
			blueJellyCounter = 0;
		}
	}

	private bool SpawnBubble (){
		// Bubbles have their own, sparser marker on top of the shared item slot, and the next
		// pooled bubble must be free.
		if (!bubbles[bubbleCounter].InGame && target < (lastBubbleHeight - BubbleDensity)) {
			// Placed one unit above the target, with z within ±3.
			Vector3 addition = ((Vector3.forward * Rand (bubbleMargin)) + Vector3.up);
			moveThis = bubbles[bubbleCounter].transform;
			lastBubbleHeight -= BubbleDensity;
			moveThis.position = new Vector3 (0,spawnerTarget.position.y,0) + addition;
			bubbles [bubbleCounter].Spawn (false, false);
			bubbleCounter++;
			if (bubbleCounter == bubbles.Length) {
				bubbleCounter = 0;
			}
			return true;
		}
		return false;
	}

	private void SpawnSnake ()
	{
		moveThis = snakes[snakeCounter].transform;
		moveThis.gameObject.SetActive (true);
		Vector3 addition = (Vector3.forward * snakefishMargin);
		float chance = UnityEngine.Random.value;
		// The snake starts either at z -9 with rotation 0 or at z +9 turned 180°, each with
		// probability about one half.
		if (chance > 0.5f) {
			addition = addition * -1;
			moveThis.localEulerAngles = Vector3.zero;
		} else {
			moveThis.localEulerAngles = Vector3.up * 180;
		}
		moveThis.position = new Vector3 (0,spawnerTarget.position.y,0) + addition;
		snakes[snakeCounter].Spawn();
		snakeCounter++;
		if (snakeCounter == snakes.Length) {
			snakeCounter = 0;
		}
	}

	private void SpawnEel ()
	{
		moveThis = eels[eelCounter].transform;
		moveThis.gameObject.SetActive (true);
		Vector3 addition;
		// NewPlayerCharacter must have set player before any eel or puffer spawns. With the player
		// invincible, the eel may appear anywhere within ±5 z; otherwise it starts at an edge, z
		// -5 or +5.
		if (player.Invincible) {
			addition = (Vector3.forward * Rand (eelMargin));
		}else {
			addition = (Vector3.forward * eelMargin);
			float chance = UnityEngine.Random.value;
			if (chance < 0.5f) {
				addition = addition * -1;
			}
		}
		// The entry side sets facing: from negative z it gets rotation 0 and Dir 1, from positive
		// z rotation 180 and Dir -1.
		if (addition.z < 0) {
			moveThis.localEulerAngles = Vector3.zero;
			eels[eelCounter].Dir = 1;
		} else {
			moveThis.localEulerAngles = Vector3.up * 180;
			eels[eelCounter].Dir = -1;
		}
		moveThis.position = new Vector3 (0,spawnerTarget.position.y,0) + addition;
		eels [eelCounter].Spawn();
		eelCounter++;
		if (eelCounter == eels.Length) {
			eelCounter = 0;
		}
	}

	private void SpawnPuffer (bool variation)
	{
		float margin;
		Puffer currentPuffer;
		if (variation) {
			margin = pufferMargin2;
			currentPuffer = puffers2[pufferCounter2];
		} else {
			currentPuffer = puffers1[pufferCounter1];
			margin = pufferMargin1;
		}
		// The counter advances only inside this check, so a busy puffer leaves it unchanged.
		if (!currentPuffer.InGame) {
			moveThis = currentPuffer.transform;
			currentPuffer.gameObject.SetActive (true);
			Vector3 addition;
			if (player.Invincible) {
				addition = (Vector3.forward * Rand (margin));
			} else {
				addition = (Vector3.forward * margin);
				float chance = UnityEngine.Random.value;
				if (chance < 0.5f) {
					addition = addition * -1;
				}
			}
			if (addition.z < 0) {
				moveThis.localEulerAngles = Vector3.zero;
				currentPuffer.Dir = 1;
			} else {
				moveThis.localEulerAngles = Vector3.up * 180;
				currentPuffer.Dir = -1;
			}
			moveThis.position = new Vector3 (0,spawnerTarget.position.y,0) + addition;
			currentPuffer.Spawn ();
			if (variation) {
				pufferCounter2++;
				if (pufferCounter2 == puffers2.Length) {
					pufferCounter2 = 0;
				}
			} else {
				pufferCounter1++;
				if (pufferCounter1 == puffers1.Length) {
					pufferCounter1 = 0;
				}
			}
		}
	}

	public void SpawnPufferBloated(Transform spawner, bool colorVaried){
		// Takes the next bloated puffer in the pool without an InGame check, passing the colour
		// variant and the spawner transform.
		bloated [bloatedCounter].Spawn (colorVaried, spawner);
		bloatedCounter++;
		if (bloatedCounter == bloated.Length) {
			bloatedCounter = 0;
		}
	}

	public enum PickupType{ None, Torpedo, Tank }

	private bool SpawnPickup(){
		if (target < lastPickupHeight - PickupDensity + pickupRandom) {
			PickupType typeChosen;
			float chance = UnityEngine.Random.value;
			// tankChance moves by 0.25 after each spawn. From 0.5, a torpedo raises it to 0.75 and
			// a second to 1.0, after which the roll almost always picks a tank; tanks lower it the
			// same way, and at 0 only a torpedo can follow.
			if (chance < tankChance) {
				typeChosen = PickupType.Tank;
			} else {
				typeChosen = PickupType.Torpedo;
			}
			Vector3 addition;
			if (typeChosen == PickupType.Torpedo && !torpedo.InGame) {
				addition = ((Vector3.forward * Rand (pickupMargin)) + (Vector3.up * 1.125f));
				torpedo.Spawn();
				torpedo.transform.position = new Vector3(0, spawnerTarget.position.y, 0) + addition;
				tankChance += 0.25f;
			} else if(typeChosen == PickupType.Tank && !tank.InGame) {
				addition = ((Vector3.forward * Rand (pickupMargin)));
				tank.Spawn();
				tank.transform.position = new Vector3(0, spawnerTarget.position.y, 0) + addition;
				tankChance -= 0.25f;
			}
			// The marker and random offset advance even when the chosen pickup was busy and
			// nothing spawned, and the slot is still reported as used.
			lastPickupHeight -= PickupDensity;
			pickupRandom = UnityEngine.Random.Range(0, PickupDensity / 2f);
			return true;
		}
		return false;
	}
	
	private void SetLevel(int newLevel){
		if (newLevel <= maxLevel) {
			ItemDensity = EnemyDensities [newLevel];
			level = newLevel;
			Debug.Log ("Level " + level + " reached!");
			// Level 0, set by ResetAll, and levels reached while no game is running change the
			// density without the bubble burst and sound.
			if (newLevel > 0 && gameplay.GameOn) {
				levelBubbles.Emit (100);
				levelBokehBubbles.Emit(50);
				aSource.Play();
			}
		}
	}
	
	private float Rand(float value){
		// Spreads evenly over ±value, e.g. Rand(3) gives -3 to 3.
		return UnityEngine.Random.Range (-1f, 1f) * value;
	}
	
	public PickupBubble BubbleOnHole(bool firstBubble){
		// Shares bubbleCounter with SpawnBubble and spawns the next bubble without checking
		// InGame, returning it to the caller.
		PickupBubble temp = bubbles [bubbleCounter];
		temp.Spawn (true, firstBubble);
		bubbleCounter++;
		if(bubbleCounter == bubbles.Length){
			bubbleCounter = 0;
		}
		return temp;
	}

	public void NewPlayerCharacter (PlayerFish newPlayer)
	{
		player = newPlayer;
	}
	
	public void ResetAll(){
		tankChance = 0.5f;
		lastItemHeight = spawnerTarget.position.y;
		// The first bubble needs the target below -BubbleDensity/2 (-45 with the default 90),
		// while the first background object needs -2 × BackgroundDensity (-40 with the default
		// 20).
		lastBubbleHeight = BubbleDensity / 2f;
		lastPickupHeight = 0;
		lastCoinHeight = 0;
		lastBackgroundHeight = -BackgroundDensity;
		blueJellyCounter = 0;
		redJellyCounter = 0;
		bubbleCounter = 0;
		snakeCounter = 0;
		eelCounter = 0;
		pufferCounter1 = 0;
		pufferCounter2 = 0;
		SetLevel (0);
		coinRandom = UnityEngine.Random.Range(0, CoinDensity / 2f);
		pickupRandom = UnityEngine.Random.Range(0, PickupDensity / 2f);
		
		for (int i = 0; i < snakes.Length; i++) {
			snakes[i].UnSpawn();
		}
		for (int i = 0; i < bubbles.Length; i++) {
			bubbles[i].UnSpawn();
		}
		for (int i = 0; i < redJellys.Length; i++) {
			redJellys[i].UnSpawn();
		}
		for (int i = 0; i < blueJellys.Length; i++) {
			blueJellys[i].UnSpawn();
		}
		for (int i = 0; i < eels.Length; i++) {
			eels[i].UnSpawn();
		}
		for (int i = 0; i < puffers1.Length; i++) {
			puffers1[i].UnSpawn();
		}
		for (int i = 0; i < puffers2.Length; i++) {
			puffers2[i].UnSpawn();
		}
		for (int i = 0; i < bloated.Length; i++) {
			bloated[i].UnSpawn();
		}
		torpedo.UnSpawn();
		tank.UnSpawn();
		coin.UnSpawn();
		for (int i = 0; i < BigCoins.Length; i++) {
			BigCoins[i].UnSpawn();
			// Clearing BigAndSpawned lets the big coins appear again in the next run.
			BigCoins[i].BigAndSpawned = false;
		}
	}
}
