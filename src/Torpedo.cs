/*
 * Runs a torpedo pickup that gives the player a timed turbo dive. Spawn sets it hovering while its
 * motor sound fades in. When a collider tagged Player touches it while it is unused, it glides to
 * the player's head, and UseTorpedo then starts the boost on the shared SurfaceEffect named
 * "turboEffect" and holds the torpedo there for about five seconds. Deactivate then sets TurboStop
 * on that effect and hands the dive back to the player, and TuneDown fades pitch and volume until
 * the torpedo leaves play. NewPlayerCharacter must run before spawning, since the trigger check
 * reads player.
 */
using UnityEngine;
using ExtensionMethods;

public class Torpedo : MonoBehaviour {

    Vector3 startAngles = new Vector3(270, 0, 0);

    const float divePropSpeed = 1500;
    const float hoverPropSpeed = 800;
    const float hoverBaseSpeed = -25;

    public bool hover = true;
    public bool InGame;
    bool doPan;
    bool unused;
    bool moveToTarget;
    float pickupLerp;
    bool followPlayer;
    Transform propeller;
    Transform target;
    PlayerFish player;
    ParticleSystem diveBubbles;
    ParticleSystem hoverBubbles;
    float startTime;
    Gameplay gameplay;
    SurfaceEffect turboEffect;
    AudioSource aSource;
    Collider col;
    float maxVolume;
    float medVolume;

    const string playerString = "Player";

    const float timer = 5;

    bool slowDown;
    bool increaseVolume;

    const float bobSpeed = 2;

    const float maxPitch = 2.3f;
    const float minPitch = 1;

    #region Unity Functions
    void Awake() {
        aSource = GetComponent<AudioSource>();
        maxVolume = aSource.volume;
        // The source's inspector volume is the pickup peak, and half of it is the hover level that
        // Spawn fades in to.
        medVolume = maxVolume / 2;
        col = GetComponent<Collider>();
        propeller = transform.FindChild("propeller");
        diveBubbles = transform.FindChild("DiveBubbles").GetComponent<ParticleSystem>();
        hoverBubbles = transform.FindChild("HoverBubbles").GetComponent<ParticleSystem>();
        gameplay = FindObjectOfType<Gameplay>();
        turboEffect = GameObject.Find("turboEffect").GetComponent<SurfaceEffect>();
    }

    void LateUpdate() {
        if(InGame) {
            if(doPan) {
                aSource.panStereo = ScreenToWorldHelper.AudioPan(transform.position.z);
            }
            if(hover) {
                propeller.Rotate(Vector3.back * hoverPropSpeed * Time.deltaTime);
                transform.Rotate(Vector3.back * hoverBaseSpeed * Time.deltaTime);
                transform.Translate(Vector3.up * Mathf.Sin(Time.time * bobSpeed) * Time.deltaTime, Space.World);
            } else if(moveToTarget) {
                // pickupLerp reaches 1 in about 0.33 s and raises the pitch from 1 to 2.3 on the
                // way. UseTorpedo runs before this frame's lerps, so the last pass still snaps the
                // torpedo onto the head.
                pickupLerp += Time.deltaTime * 3;
                if(pickupLerp >= 1) {
                    UseTorpedo();
                }
                propeller.Rotate(Vector3.back * hoverPropSpeed * Time.deltaTime);
                transform.position = Vector3.Lerp(transform.position, target.position, pickupLerp);
                transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, pickupLerp);
                aSource.pitch = Mathf.Lerp(minPitch, maxPitch, pickupLerp);
                aSource.volume = Mathf.Lerp(aSource.volume, maxVolume, pickupLerp);
            } else if(followPlayer) {
                propeller.Rotate(Vector3.back * divePropSpeed * Time.deltaTime);
                transform.position = target.position;
                transform.rotation = target.rotation;
                // The Alive check leaves the torpedo on a dying player until PlayerDied starts the
                // fade.
                if(Time.time > startTime + timer && player.Alive) {
                    Deactivate();
                }
            } else if(!player.Alive) {
                transform.Translate(Vector3.up * Time.deltaTime * 3, Space.World);
            }
            if(increaseVolume) {
                // Fades in at 0.5 per second; with an inspector volume of 0.8, medVolume is 0.4
                // and is reached in 0.8 s.
                if(aSource.volume < medVolume) {
                    aSource.volume += Time.deltaTime * .5f;
                } else {
                    aSource.volume = medVolume;
                    increaseVolume = false;
                }
            }

            if(!gameplay.InGameCheck(transform.position)) {
                UnSpawn();
            }
        }
        // TuneDown is what finally clears InGame, once the sound has faded out.
        if(slowDown) {
            TuneDown();
        }
    }
    #endregion

    void OnTriggerEnter(Collider col) {
        if(player.Alive) {
            if(col.CompareTag(playerString)) {
                if(unused) {
                moveToTarget = true;
                hover = false;
                unused = false;
                player.GotTorpedo();
                increaseVolume = false;
                }
            }
        }
    }

    void UseTorpedo() {
        followPlayer = true;
        moveToTarget = false;
        diveBubbles.Play();
        hoverBubbles.Stop();
        startTime = Time.time;
        turboEffect.Boost();
        player.DropGear(true);
    }

    public void PlayerDied() {
        if(InGame && unused) {
            // An untouched torpedo turns from a trigger into a solid collider when the player
            // dies, while one already taken just fades its sound.
            col.isTrigger = false;
        } else if(InGame) {
            slowDown = true;
        }
    }

    public void Deactivate() {
        if(followPlayer) {
            // TurboStop makes the SurfaceEffect fade its trail and then call
            // player.CancelTorpedoEffect.
            turboEffect.TurboStop = true;
            followPlayer = false;
            hover = false;
            diveBubbles.Stop();
            player.DroppedTorpedo();
            player.TurboDive = false;
            slowDown = true;
            increaseVolume = false;
        }
    }

    public void UnSpawn() {
        hover = false;
        followPlayer = false;
        diveBubbles.Stop();
        hoverBubbles.Stop();
        moveToTarget = false;
        // Parks the torpedo at z 45 and restores its trigger; InGame stays set until TuneDown has
        // silenced it.
        transform.position = Vector3.forward * 45;
        col.isTrigger = true;
        slowDown = true;
        increaseVolume = false;
        doPan = false;
    }

    public void Spawn() {
        doPan = true;
        turboEffect.Reset();
        hoverBubbles.Play();
        unused = true;
        hover = true;
        followPlayer = false;
        InGame = true;
        slowDown = false;
        transform.localEulerAngles = startAngles;
        pickupLerp = 0;
        increaseVolume = true;
        aSource.volume = 0;
        aSource.pitch = minPitch;
        aSource.Play();
    }

    void TuneDown() {
        if(aSource.pitch > minPitch) {
            // Pitch and volume both drop at 0.5 per second, so a volume of 0.4 fades out in 0.8 s.
            aSource.pitch -= Time.deltaTime * .5f;
        }
        if(aSource.volume > 0) {
            aSource.volume -= Time.deltaTime * .5f;
        } else {
            slowDown = false;
            aSource.volume = 0;
            aSource.Stop();
            InGame = false;
        }
    }

    public void NewPlayerCharacter(PlayerFish newPlayer) {
        player = newPlayer;
        target = player.transform.FindChild("head");
    }

}
