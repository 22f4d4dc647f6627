/*
 * Runs an air-tank pickup through its life. Spawn sets it hovering with leak bubbles, and a
 * trigger contact while the player is alive attaches it to the player's head target; eight seconds
 * later, or on a DropTank call, it rises away. Pickup sets the player's Inhale flag, drops the
 * player's gear, pops the current bubble and picks an animator trigger by the character's tank
 * type. Dropping clears Inhale and gives a living player a new bubble. Characters with TankSlaves
 * also get those parts blended toward their targets. NewPlayerCharacter must run before any
 * pickup.
 */
using UnityEngine;
using ExtensionMethods;

public class Tank : MonoBehaviour {
    const float emptySpeed = .1f;

	public bool Active;
    public bool InGame;
    bool triggeredOnce;
	const float bobSpeed = 1;
	const float rotateSpeed = 6;

    /// <summary>
    /// Animator trigger hashes are computed once here, so SetTrigger calls don't hash the names
    /// each time.
    /// </summary>
    int toMask = Animator.StringToHash("toMask");
    int toSnorkel = Animator.StringToHash("toSnorkel");
    int toPipe = Animator.StringToHash("toPipe");
    int toMouth = Animator.StringToHash("toMouth");
    int release = Animator.StringToHash("release");
    int reset = Animator.StringToHash("reset");

    const float timer = 8;
    const float leakageMaxVolume = 1;

    bool hover;
    bool dropped;
    bool moveToTarget;
    PlayerFish player;
    Transform target;
    Vector3 startEuler = new Vector3(-80, 128, -75);
    Gameplay gameplay;
    float pickupLerp;

    LevelSpawner levelSpawner;
    float pickupTime;

    Animator anim;
    AudioSource aSource;
    AudioSource aSourceBubbles;
    Unlockables unlockables;

    APGameCenterManager gameCenterManager;

    ParticleSystem bubbles;

    public AudioClip PickupClip;
    public AudioClip ReleaseClip;

    #region Unity Functions

    void Awake()
    {
        gameCenterManager = FindObjectOfType<APGameCenterManager>();
        unlockables = FindObjectOfType<Unlockables>();
        aSource = GetComponent<AudioSource>();
        bubbles = GetComponentInChildren<ParticleSystem>();
        aSourceBubbles = bubbles.transform.GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        levelSpawner = FindObjectOfType<LevelSpawner>();
        gameplay = FindObjectOfType<Gameplay>();
    }

	float leakageVolume;

    bool animateAddons;
    /// <summary>
    /// Rest local poses of the addons, captured in NewPlayerCharacter, serve as the start of both
    /// the pickup blend and the return blend.
    /// </summary>
    Vector3[] addonsStartPos;
    Quaternion[] addonsStartRot;
    Transform[] addons;
    Transform[] addonTargets;

	void LateUpdate () {
        if(InGame) {
			// Leak bubble sound fades in over 1 s while the tank is in play until dropped, and fades
			// out over 1 s after.
			if(!dropped && leakageVolume < leakageMaxVolume) {
				leakageVolume += Time.deltaTime;
				if(leakageVolume > leakageMaxVolume) {
					leakageVolume = leakageMaxVolume;
				}
				aSourceBubbles.volume = leakageVolume;
			}
            if(moveToTarget) {
                // pickupLerp reaches 1 after 0.5 s. Each frame lerps from the current pose by a
                // growing t, so the tank closes in faster than linearly and lands exactly on the
                // target when t hits 1.
                pickupLerp += Time.deltaTime * 2;
                if(pickupLerp >= 1) {
                    moveToTarget = false;
                    bubbles.Stop();
                    aSourceBubbles.Stop();
                    pickupLerp = 1;
                }
                transform.position = Vector3.Lerp(transform.position, target.position, pickupLerp);
                transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, pickupLerp);
                if(animateAddons) {
                    for(int i = 0 ; i < addons.Length ; i++) {
                        // The addons use twice the tank's t, which Lerp clamps at 1, so they
                        // finish in 0.25 s, halfway through the tank's move.
                        addons[i].localPosition = Vector3.Lerp(addonsStartPos[i], addonTargets[i].localPosition, pickupLerp * 2);
                        addons[i].localRotation = Quaternion.Lerp(addonsStartRot[i], addonTargets[i].localRotation, pickupLerp * 2);
                    }
                }
            } else if(Active) {
				transform.position = target.position;
				transform.rotation = target.rotation;
                // While held, the tank is pinned to the target and drops itself 8 s after pickup.
                if(Time.time > (pickupTime + timer)) {
                    DropTank();
                }
            } else if(hover) {
                transform.Translate(Vector3.up * Mathf.Sin(Time.time * bobSpeed) * Time.deltaTime, Space.World);
                transform.Rotate(Vector3.up * Time.deltaTime * rotateSpeed, Space.World);
            } else if(dropped) {
                transform.Translate(Vector3.up * Time.deltaTime, Space.World);
                transform.Rotate(Vector3.forward * Time.deltaTime * 40, Space.World);
                LowerVolume();
                // The addons blend back to rest as pickupLerp falls from 1 at 3 per second, in
                // about 0.33 s; the last pass runs with t just under 0, which Lerp treats as 0.
                // They stay put if the player has died.
                if(animateAddons && pickupLerp >= 0 && player.Alive) {
                    pickupLerp -= Time.deltaTime * 3;
                    for(int i = 0 ; i < addons.Length ; i++) {
                        addons[i].localPosition = Vector3.Lerp(addonsStartPos[i], addonTargets[i].localPosition, pickupLerp);
                        addons[i].localRotation = Quaternion.Lerp(addonsStartRot[i], addonTargets[i].localRotation, pickupLerp);
                    }
                }
            }

            if(!gameplay.InGameCheck(transform.position)) {
                UnSpawn();
            }
        } else {
			LowerVolume();
		}
    }
    #endregion

	/// <summary>
	/// Fades the leak sound at 1 per second and stops its source once the value falls below 0.
	/// </summary>
	void LowerVolume() {
		if(leakageVolume > 0) {
            leakageVolume -= Time.deltaTime;
			if(leakageVolume < 0) {
				leakageVolume = 0;
				aSourceBubbles.Stop();
			}
            aSourceBubbles.volume = leakageVolume;
		}
	}

    public void NewPlayerCharacter(PlayerFish newPlayer) {
        player = newPlayer;
        target = player.transform.FindChild("head/TankTarget");
        // Start poses are read at the moment of this call, and addonTargets is indexed alongside
        // addons, so TankSlaveTargets needs at least as many entries as TankSlaves.
        if(player.TankSlaves.Length > 0) {
            animateAddons = true;
            addons = player.TankSlaves;
            addonTargets = player.TankSlaveTargets;
            addonsStartPos = new Vector3[addons.Length];
            addonsStartRot = new Quaternion[addons.Length];
            for(int i = 0 ; i < addonsStartPos.Length ; i++) {
                addonsStartPos[i] = addons[i].localPosition;
                addonsStartRot[i] = addons[i].localRotation;
            }
        } else {
            animateAddons = false;
            addons = null;
            addonTargets = null;
        }
    }

    public void Spawn() {
        InGame = true;
        triggeredOnce = false;
        moveToTarget = false;
        pickupLerp = 0;
        hover = true;
        transform.localEulerAngles = startEuler;
        dropped = false;
        bubbles.Play();
        aSourceBubbles.Play();
    }

    public void DropTank() {
        if(Active) {
            Active = false;
            player.Inhale = false;
            moveToTarget = false;
            dropped = true;
            pickupLerp = 1;
            if(player.Alive) {
                player.CurrentBubble = levelSpawner.BubbleOnHole(false);
            }
            anim.SetTrigger(release);
            if(player.Alive) {
                aSource.PlayOneShot(ReleaseClip);
                bubbles.Emit(3);
            } else {
                bubbles.Play();
                aSourceBubbles.Play();
            }
        }
    }

    public void UnSpawn() {
        InGame = false;
        Active = false;
        // Parks the tank at z 70 until the next Spawn; clearing InGame stops every movement branch
        // of LateUpdate.
        transform.position = Vector3.forward * 70;
        anim.SetTrigger(reset);
        bubbles.Stop();
    }

    void OnTriggerEnter() {
        // triggeredOnce allows one pickup per Spawn, and Active blocks a second contact while the
        // tank is held.
        if(InGame && !Active && !triggeredOnce && player.Alive) {
            gameCenterManager.ReportAchievementScubaDiver();
            player.DropGear(true);
            if(player.CurrentBubble) {
                player.CurrentBubble.Pop();
            }
            moveToTarget = true;
            Active = true;
            player.Inhale = true;
            triggeredOnce = true;
            hover = false;
            pickupTime = Time.time;
            aSource.PlayOneShot(PickupClip);
            if(unlockables.CurrentCharacter.MyTankType == PlayerFish.TankType.Mask) {
                anim.SetTrigger(toMask);
            } else if(unlockables.CurrentCharacter.MyTankType == PlayerFish.TankType.Snorkel) {
                anim.SetTrigger(toSnorkel);
            } else if(unlockables.CurrentCharacter.MyTankType == PlayerFish.TankType.Pipe) {
                anim.SetTrigger(toPipe);
            } else if(unlockables.CurrentCharacter.MyTankType == PlayerFish.TankType.Mouth) {
                anim.SetTrigger(toMouth);
            }
        }
    }
}
