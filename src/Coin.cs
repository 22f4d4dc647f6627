/*
 * Makes a collectible coin. Spawn puts it in play and Update takes it out once Gameplay reports it
 * outside the play area. Touching it while the current character is alive credits CoinManager,
 * plays stars and a sound, and parks the coin far away rather than destroying it; falling coins
 * are destroyed one second later. Big spawned coins also report achievements.
 */
using UnityEngine;

public class Coin: MonoBehaviour{

	private Gameplay gameplay;

	public bool InGame;
	public bool BigAndSpawned;

	public int Value=1;
	public int Stars=15;

	private CoinManager cManager;

	public bool FallingCoin;

	private Unlockables unlockables;

	private AudioSource aSource;

	private ParticleSystem part;

	private Animator anim;
	private int idle=Animator.StringToHash("Idle");
	
	private float pitch;


    private APGameCenterManager gameCenterManager;

	void Awake(){

		aSource=GetComponent<AudioSource>();

		pitch=aSource.pitch;

		unlockables=FindObjectOfType<Unlockables>();

		gameplay=FindObjectOfType<Gameplay>();

		cManager=FindObjectOfType<CoinManager>();

		part=GetComponentInChildren<ParticleSystem>();

		anim=GetComponentInChildren<Animator>();

        // Only coins worth more than 1 get the achievement manager, so BigAndSpawned must be set
        // only on such coins.
        if(Value>1){
            gameCenterManager = FindObjectOfType<APGameCenterManager>();
        }

	}

	void Update(){

		if(InGame && !FallingCoin && !gameplay.InGameCheck(transform.position)){
			UnSpawn();

		}

	}

	private void ShowRend(){

	}

	

	/// <summary>
	/// Without a Collider parameter, any trigger contact counts.
	/// </summary>
	void OnTriggerEnter(){

		if(unlockables.CurrentCharacter.Alive && InGame){//playing

            if (BigAndSpawned){
                gameCenterManager.ReportAchievementTreasureDive(Value);
                if (Value == 25){
                    PlayerPrefs.SetInt(APGameCenterManager.BigCoinAchievement1, 1);
                }
                else if (Value == 50){
                    PlayerPrefs.SetInt(APGameCenterManager.BigCoinAchievement2, 1);
                }
                else if (Value == 100){
                    PlayerPrefs.SetInt(APGameCenterManager.BigCoinAchievement3, 1);
                }

            }

			part.Emit(Stars);

			UnSpawn();

			cManager.GotCoins(Value);

			// The pitch is restored to its wake value before each pickup sound.
			aSource.pitch=pitch;
			aSource.Play();

			if(FallingCoin){

				// The delay gives the sound and stars time to play.
				Destroy(gameObject,1);

			}
		}
	}

	public void UnSpawn(){

		InGame=false;
		// Parking at z = 100 keeps the object active, so the sound started just after still plays.
		transform.position=Vector3.forward*100;

	}

	public void Spawn(){

		InGame=true;

		aSource.panStereo=ScreenToWorldHelper.AudioPan(transform.position.z);

		// A random normalized start time keeps coins out of step with each other.
		anim.Play(idle,-1,Random.value);

	}



}
