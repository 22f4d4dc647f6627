/*
 * Drives the player fish each frame from a few velocity fields. TiltControl, TouchControl,
 * TorpedoControl, collisions and Pushed write sideSwim (z) and diveSwim (y). Update then decays
 * and clamps them, moves the CharacterController, turns the fish toward its velocity, sets
 * animator speed and drains or refills Oxygen. Die, ResetGame, GotCought and GotTorpedo flip the
 * Alive, Cought, TurboDive and Invincible flags, and those per-frame steps branch on them. Oxygen
 * also feeds a global shader value that tints the scene as air runs out.
 */
using UnityEngine;

public class PlayerFish : MonoBehaviour
{
    public enum TankType {Mask, Snorkel, Pipe, Mouth};

    /// <summary>
    /// Minimum seconds between two hit sounds in OnControllerColliderHit.
    /// </summary>
    const float hitSoundTimer = 0.3f;

    const float maxOxygen = 100f;
    /// <summary>
    /// Oxygen lost per second while TurboDive is set; a full tank of 100 lasts 20 seconds.
    /// </summary>
    const float depletionSpeedSlow = 5f;
    /// <summary>
    /// Normal oxygen loss per second, so a full tank lasts 10 seconds.
    /// </summary>
    const float depletionSpeed = 10f;
    /// <summary>
    /// Oxygen level at and above which _LifeColor is 1; below it the value falls linearly to 0.
    /// </summary>
    public const float LifeColorLimit = 20f;
    /// <summary>
    /// Oxygen gained per second while Inhale is set, so an empty tank refills in 2 seconds.
    /// </summary>
    const float inhaleSpeed = 50f;

    const float diveSpeed = 8f;
    const float diveSpeedTorpedo = 25;
    /// <summary>
    /// Fastest allowed descent; downward is negative y, so diveSwim is clamped from below.
    /// </summary>
    const float maxDiveSpeed = -17.5f;
    const float sideSpeed = 25f;
    const float diveSlowdown = 1.4f;
    const float deadSlowDown = 2.8f;
    const float turnSpeed = 0.3f;

    /// <summary>
    /// World z beyond which outward sideways movement is stopped while alive.
    /// </summary>
    const float sideSwimLimit = 3.852f;

    const float pushPower = 6f;

    /// <summary>
    /// The layer is switched to playerLayerInvincible by GotTorpedo and back by
    /// CancelTorpedoEffect.
    /// </summary>
    const int playerLayer = 9;
    const int playerLayerInvincible = 15;


    const float minAnimSpeedAlive = 0.3f;
    const float minAnimSpeedDead = 0.05f;
    const float maxAnimSpeed = 1.7f;

    public bool WearingHat;

    public TankType MyTankType;

    public Transform[] TankSlaves;
    public Transform[] TankSlaveTargets;

    PlayerColor playerColor;

    AudioSource aSource;
    public AudioClip SpeakClip;
    public AudioClip SwimClip;
    public AudioClip TorpedoExitClip;
    public AudioClip PickupClip;
    public AudioClip HitClip;
    public AudioClip DeathClipJelly;
    public AudioClip MaskReleaseClip;

    float hitSoundTime = 0;

    int maskedID;

    int speedHash = Animator.StringToHash("Speed");
    int torpedoHash = Animator.StringToHash("Torpedo");
    int retractFin = Animator.StringToHash("RetractFin");


    public int BodyColor = -1;
    public int MaskColor = -1;

    public bool StartMasked = true;

    public bool Alive = true;

    public float Oxygen = maxOxygen;

    public PickupBubble CurrentBubble;

    public Transform Inhalator;

    SurfaceFloat surfaceFloat;

    Animator anim;
    Gameplay gameplay;
    ParticleSystem screamBubbles;

    float screenWidth;

    CharacterController character;

    Gear[] myGear;

    Eye eye;

    Electrocution electro;

    Renderer fishBody;

    DiveMaterialSwapper[] diveMatSwappers;

    DiveEffect diveEffect;

    Tank tank;

    Torpedo torpedo;

    SurfaceEffect turboEffect;

    LevelSpawner levelSpawner;

    APGameCenterManager gameCenterManager;

    public bool TurboDive = false;
    public bool Invincible = false;
    public bool Inhale;

    public bool Cought;
    Transform coughtBy;

    int lifeColorID;

    Quaternion deathRot;

    public bool RetractedFin;

    /// <summary>
    /// Caches every collaborator. The "turboEffect" object and the "head/ScreamBubbles" and
    /// "playerMesh" children must exist, or the chained GetComponent calls fail.
    /// </summary>
    void Awake()
    {
        gameCenterManager = FindObjectOfType<APGameCenterManager>();

        aSource = GetComponent<AudioSource>();

        diveMatSwappers = GetComponentsInChildren<DiveMaterialSwapper>();

        playerColor = FindObjectOfType<PlayerColor>();

        maskedID = Shader.PropertyToID("_Masked");

        levelSpawner = FindObjectOfType<LevelSpawner>();

        turboEffect = GameObject.Find("turboEffect").GetComponent<SurfaceEffect>();

        // Added to the velocity in RotatePlayer, so the look direction always leans toward +x.
        turnOffset = new Vector3(1.5f, 0, 0);

        lifeColorID = Shader.PropertyToID("_LifeColor");

        electro = FindObjectOfType<Electrocution>();

        anim = GetComponent<Animator>();

        surfaceFloat = transform.GetComponent<SurfaceFloat>();

        // View width measured at x = 0, the plane the fish is held on; TiltControl maps tilt
        // across it.
        screenWidth = ScreenToWorldHelper.Width(0);

        gameplay = FindObjectOfType<Gameplay>();

        character = GetComponent<CharacterController>();

        myGear = transform.GetComponentsInChildren<Gear>();

        eye = GetComponentInChildren<Eye>();

        diveEffect = FindObjectOfType<DiveEffect>();

        screamBubbles = transform.FindChild("head/ScreamBubbles").GetComponent<ParticleSystem>();

        fishBody = transform.FindChild("playerMesh").GetComponent<Renderer>();
    }

    void Start()
    {
        if (RetractedFin == true)
            anim.SetBool(retractFin,true);
        else
            anim.SetBool(retractFin,false);

        tank = FindObjectOfType<Tank>();

        torpedo = FindObjectOfType<Torpedo>();

        // ResetGame needs the references cached in Awake, so it can only run from here on.
        ResetGame();
        playerColor.SetPlayerColor(BodyColor, MaskColor);

        CheckMasked();
    }

    /// <summary>
    /// Sets _Masked on the body's material from StartMasked; DropGear clears it later.
    /// </summary>
    void CheckMasked()       
    {
        if (StartMasked == true)
            fishBody.material.SetFloat(maskedID, 1.0f);
        else
            fishBody.material.SetFloat(maskedID, 0.0f);
    }

    void Update()
    {
        // Pans this fish's sounds by its z position on screen.
        aSource.panStereo = ScreenToWorldHelper.AudioPan(transform.position.z);

        // Decay and clamping run before MovePlayer, so the move uses this frame's limited values.
        LimitSwimValues();

        MovePlayer();

        RotatePlayer();

        ControlAnimSpeed();

        UpdatePlayerColor();

        // Air drains during play and also after death, but never while inhaling.
        if (gameplay.GameOn || !Alive)
            if (!Inhale)
                HoldBreath();

        if (Inhale == true && Oxygen < maxOxygen)
        {
            Oxygen += Time.deltaTime * inhaleSpeed;

            // Keeps the refill from overshooting the maximum.
            if (Oxygen > maxOxygen)
                Oxygen = maxOxygen;
        }

        // A touch counts until the end of the next Update, so each tap boosts ControlAnimSpeed
        // once.
        touch = false;

        // check for super fashionista
        if (WearingHat == true && Alive == true && gameplay.GameOn == true)
            gameCenterManager.ReportAchievementFashionista();
    }

    void UpdatePlayerColor()
    {
        // Maps Oxygen 0..20 to 0..1, for example 10 gives 0.5; 50 clamps to 1 and negative values
        // to 0.
        float colorOxygenLevel = Mathf.Clamp(Oxygen, 0, LifeColorLimit) / LifeColorLimit;

        Shader.SetGlobalFloat(lifeColorID, colorOxygenLevel);
    }

    /// <summary>
    /// Turns a tilt into sideSwim. tilt*2 is clamped to ±0.5, so any |tilt| of 0.25 or more
    /// saturates. At tilt 0, distToTargetZ is 0.5 and sideSwim becomes halfway between -3z and 0,
    /// that is -1.5z, which pulls the fish back to the centre. As |tilter| reaches 0.25,
    /// distToTargetZ reaches 1; Mathf.Lerp clamps t, so from there on sideSwim is just tilter * 25.
    /// </summary>
    public void TiltControl(float tilt)
    {
        if (!Alive) return;

        float tilter = Mathf.Clamp(tilt * 2, -0.5f, 0.5f);

        targetZ = Mathf.Lerp(-screenWidth / 2, screenWidth / 2, 0.5f + tilter);
        float distToTargetZ = Mathf.Abs(tilter * 2) + 0.5f;
        float moveToTargetZ = targetZ - transform.position.z * 3;
        float sidePower = tilter * sideSpeed;
        sideSwim = Mathf.Lerp(moveToTargetZ,sidePower,distToTargetZ);
    }

    void RotatePlayer()
    {
        // A caught fish copies its taker's rotation.
        if (Cought)
            transform.rotation = coughtBy.rotation;
        else
        {
            if (Alive)
            {
                // While alive it turns only when moving, and the turn rate grows with speed.
                if (character.velocity != Vector3.zero)
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(character.velocity + turnOffset), Time.deltaTime * turnSpeed * character.velocity.magnitude);
            }
            else
                transform.rotation = Quaternion.Lerp(transform.rotation, deathRot, Time.deltaTime);
        }
    }

    /// <summary>
    /// Each frame both velocities decay toward zero, twice as fast when dead (2.8 against 1.4).
    /// </summary>
    void LimitSwimValues()
    {
        if (Alive)
        {
            diveSwim = Mathf.Lerp(diveSwim, 0,Time.deltaTime * diveSlowdown);
            sideSwim = Mathf.Lerp(sideSwim, 0, Time.deltaTime * diveSlowdown);
        }
        else
        {
            diveSwim = Mathf.Lerp(diveSwim, 0, Time.deltaTime * deadSlowDown);
            sideSwim = Mathf.Lerp(sideSwim, 0, Time.deltaTime * deadSlowDown);
        }

        // Caps descent, so a torpedo value of -25 is cut to -17.5 before MovePlayer uses it.
        if (diveSwim < maxDiveSpeed)
            diveSwim = maxDiveSpeed;

        if (Alive)
        {
            // Only movement toward the outside is stopped at the edge, so swimming back in still
            // works.
            if ((transform.position.z > sideSwimLimit && sideSwim > 0) || (transform.position.z < -sideSwimLimit && sideSwim < 0))
                sideSwim = 0;
        }
    }

    /// <summary>
    /// Picks animator playback speed (animSpeed) and the blend parameter (animLerp) from movement.
    /// mag is speed/10. A touch jumps animSpeed to 1.7. It then eases toward 0.3 but never drops
    /// below mag. For example, at speed 5 mag is 0.5, so animLerp is at least 0.5, and it is raised
    /// to match animSpeed, capped at 1.
    /// </summary>
    void ControlAnimSpeed()
    {
        float slowDown = Time.deltaTime * diveSlowdown;

        if (Alive)
        {
            mag = character.velocity.magnitude / 10f;

            if (touch)
            {
                animSpeed = maxAnimSpeed;
                animLerp = 1;
            }

            animSpeed = Mathf.Lerp(animSpeed, minAnimSpeedAlive, slowDown * 2);

            if (animSpeed < mag)
                animSpeed = mag;

            animLerp = Mathf.Clamp01(mag);
            
            if (animLerp < animSpeed)
                animLerp = Mathf.Clamp01(animSpeed);
        }
        else
        {
            // After death the animation winds down toward 0.05, including from the 5x speed set by
            // Panic.
            animSpeed = Mathf.Lerp(animSpeed, minAnimSpeedDead, slowDown);
            animLerp = animSpeed;
        }
        
        anim.SetFloat(speedHash, animLerp);

        anim.speed = animSpeed;
    }


    void MovePlayer()
    {
        // A caught fish is pinned to its taker's position.
        if (Cought)
        {
            transform.position = coughtBy.position;
        }
        else
        {
            if (!Alive && TurboDive)
            {
                
                    // A dead torpedo fish keeps travelling along its facing at the torpedo dive speed.
                    character.Move(transform.forward * diveSpeedTorpedo * Time.deltaTime);

            }
            else if (gameplay.EnteringLevel)
            {
                // Speed is twice the distance to the origin, so the fish slows as it nears it;
                // from ResetGame's z = -10 it starts at 20 units per second.
                character.Move(Vector3.forward * Time.deltaTime * Vector3.Distance(transform.position, Vector3.zero) * 2);
                if (transform.position.z >= 0)
                {
                    // Reaching z = 0 ends the entry and hands control to the ReadyToPlay state.
                    gameplay.EnteringLevel = false;
                    gameplay.ReadyToPlay = true;
                }
            }
            else if (gameplay.GameOn || gameplay.ReadyToPlay || !Alive)
            {
                // Both velocities are per second; movement only happens in y and z.
                moveVector = new Vector3(0, diveSwim, sideSwim) * Time.deltaTime;

                character.Move(moveVector);


                // Collisions can shift the controller in x, so it is pressed back onto the x = 0
                // plane.
                if (transform.position.x != 0)
                    transform.position = new Vector3(0, transform.position.y, transform.position.z);
            }
        }
    }

    public void TorpedoControl()
    {
        // Sets the dive speed rather than adding to it.
        diveSwim = -diveSpeedTorpedo;
    }

    public void TouchControl()
    {
        touch = true;
        SwimDown();
    }

    /// <summary>
    /// Public, but Update already calls it each frame. Death fires only while GameOn, so after
    /// death Oxygen can go on falling below zero without a second Die.
    /// </summary>
    public void HoldBreath()
    {
        if (TurboDive)
            Oxygen -= Time.deltaTime * depletionSpeedSlow;
        else
            Oxygen -= Time.deltaTime * depletionSpeed;

        if (Oxygen <= 0 && gameplay.GameOn)
            Die(false, false, 0);
    }

    void SwimDown()
    {
        if (gameplay.GameOn)
        {
            // Each tap adds 8 units of descent. Taps add up until LimitSwimValues caps them at
            // -17.5.
            diveSwim -= diveSpeed;
            aSource.PlayOneShot(SwimClip);
        }
        else if (gameplay.ReadyToPlay)
            diveSwim = -diveSpeedTorpedo;
    }

    public void StartGame()
    {
        // ResetGame turns surface floating back on.
        surfaceFloat.enabled = false;

        SetDiveMaterials(true);

        diveEffect.Dive();

        // Keeps the bubble returned by the spawner; Die pops it.
        CurrentBubble = levelSpawner.BubbleOnHole(true);
    }

    /// <summary>
    /// With onlyBackpack, only gear flagged Backpack is dropped and the tank stays. The hat flag,
    /// the mask shading and a retracted fin are cleared in both cases.
    /// </summary>
    public void DropGear(bool onlyBackpack)
    {
        WearingHat = false;

        for (int i = 0; i < myGear.Length; i++)
        {
            if ((onlyBackpack && myGear[i].Backpack) || (!onlyBackpack))
                myGear[i].DropGear(character.velocity);
        }

        fishBody.material.SetFloat(maskedID, 0);

        if (!onlyBackpack)
            tank.DropTank();

        if (RetractedFin == true)
        {
            RetractedFin = false;
            anim.SetBool(retractFin, false);
        }
    }

    public void GotCought(Transform taker)
    {
        Cought = true;
        coughtBy = taker;
        // The taker adopts the fish's rotation first, so RotatePlayer's copy back causes no snap.
        coughtBy.rotation = transform.rotation;
    }

    void Panic()
    {
        // Five times playback, well above maxAnimSpeed; ControlAnimSpeed then eases it down toward
        // minAnimSpeedDead.
        animSpeed = 5f;
        anim.speed = 5f;
        anim.SetFloat(speedHash, 1);
        screamBubbles.Play();
        eye.Panic();
    }

    public void ResetGame()
    {
        // While the options menu is up the fish keeps its place.
        if (!gameplay.OptionsMenu)
        {
            transform.position = Vector3.back * 10;
            transform.localEulerAngles = Vector3.zero;
        }

        electro.Reset();

        Oxygen = maxOxygen;

        surfaceFloat.enabled = true;

        Alive = true;

        Cought = false;

        diveSwim = 0;
        sideSwim = 0;

        eye.OpenEye();

        Inhale = false;

        CurrentBubble = null;

        screamBubbles.Stop();

        anim.SetBool(torpedoHash, false);

        TurboDive = false;

        // Clears Invincible and restores the normal layer; TurboDive is cleared just above.
        CancelTorpedoEffect();

        turboEffect.Reset();
    }

    /// <summary>
    /// electric lets a fish that is already dead be electrocuted too. panic picks the jelly death
    /// sound and animation. oxyLevel caps the remaining oxygen, for example 0 from HoldBreath. A
    /// call while dead and not electric does nothing.
    /// </summary>
    public void Die(bool electric, bool panic, float oxyLevel)
    {  
        if (Alive || electric)
        {
            if (Alive)
            {
                Alive = false;

                tank.DropTank();

                DropGear(false);

                gameplay.GameOver();

                if (CurrentBubble != null)
                    CurrentBubble.Pop();

                if (panic)
                {
                    aSource.Stop();
                    aSource.PlayOneShot(DeathClipJelly);
                    Panic();
                }
                else
                {
                    eye.Dead();

                    // Checked before oxyLevel caps Oxygen, so it reflects the air left at the
                    // moment of death.
                    if (Oxygen <= 0)
                        GetComponent<AudioSource>().PlayOneShot(MaskReleaseClip);
                }
            }

            // Lowers Oxygen only, never raises it; a fish with 60 hit with oxyLevel 20 keeps 20.
            if (Oxygen > oxyLevel)
                Oxygen = oxyLevel;

            if (electric)
            {
                electro.Electrocute();
                // Moves the fish to z = -60.
                transform.position = Vector3.forward * -60;
            }
            else if (!Cought)
                deathRot = gameplay.DeathRot();

            // Runs on every call that gets past the first check, so it runs twice when an
            // electrocution follows an earlier death.
            torpedo.PlayerDied();
        }
    }

    /// <summary>
    /// Makes the fish invincible, switches its collision layer and halves oxygen drain.
    /// CancelTorpedoEffect undoes the first two and ResetGame undoes all three.
    /// </summary>
    public void GotTorpedo()
    {
        Invincible = true;

        anim.SetBool(torpedoHash, true);

        TurboDive = true;

        gameObject.layer = playerLayerInvincible;

        GrabPickup();
    }

    public void GrabPickup()
    {
        aSource.PlayOneShot(PickupClip);    
    }
    
    /// <summary>
    /// Only resets the animation and plays the exit sound; Invincible, the layer and TurboDive keep
    /// their values.
    /// </summary>
    public void DroppedTorpedo()
    {
        anim.SetBool(torpedoHash, false);

        aSource.PlayOneShot(TorpedoExitClip);
    }

    public void CancelTorpedoEffect()       
    {
        Invincible = false;
        gameObject.layer = playerLayer;
    }

    float targetZ;

    /// <summary>
    /// Sideways (z) and vertical (y) velocities in units per second, written by the controls,
    /// collisions and Pushed.
    /// </summary>
    float sideSwim = 0;
    float diveSwim = 0;

    Vector3 moveVector;

    /// <summary>
    /// Set by TouchControl, read by ControlAnimSpeed, cleared at the end of Update.
    /// </summary>
    bool touch = false;

    float mag;

    float animSpeed;
    float animLerp;

    Vector3 turnOffset;

    /// <summary>
    /// Ignored while caught or invincible. When the fish lands on a static or kinematic surface
    /// below its centre, diveSwim becomes the normal's y, for example 1 on a flat floor, which
    /// turns a dive into a slight rise. A dynamic body is instead shoved directly away from the
    /// fish at 6 units per second, and both of the fish's velocities are halved.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody rBody = hit.collider.attachedRigidbody;

        if (Cought == false && Invincible == false)
        {
            if (rBody == null || rBody.isKinematic)
            {
                if (hit.point.y < transform.position.y)
                {
                    diveSwim = hit.normal.y;

                    sideSwim *= 0.5f;

                    // Plays at most one hit sound per 0.3 seconds.
                    if (hitSoundTime + hitSoundTimer < Time.time)
                    {
                        aSource.PlayOneShot(HitClip);
                        hitSoundTime = Time.time;
                    }
                }
            }
            else
            {
                diveSwim *= 0.5f;
                sideSwim *= 0.5f;

                Vector3 projectedDirection = new Vector3(0, hit.moveDirection.y, hit.moveDirection.z);

                Vector3 pushDir = hit.normal * -1 + projectedDirection;

                pushDir = (rBody.transform.position - transform.position).normalized;

                rBody.velocity = pushDir * pushPower;
            }
        }
    }

    public void KillGear()
    {
        for (int i = 0; i < myGear.Length; i++)
        {
            // Destroys the gear objects, but myGear still holds the references.
            Destroy(myGear[i].gameObject);
        }
    }

    /// <summary>
    /// Replaces both velocities rather than adding. A pusher straight above with strength 3 gives
    /// diveSwim -3 and sideSwim 0.
    /// </summary>
    public void Pushed(Vector3 pusherPos, float strength)
    {
        Vector3 pushDir = (transform.position - pusherPos).normalized;
        sideSwim = pushDir.z * strength;
        diveSwim = pushDir.y * strength;
    }

    public float DivingSpeed()
    {
        // Positive while descending, since diveSwim is negative downward.
        return -diveSwim;
    }

    public Vector3 Velocity()
    {
        return character.velocity;
    }

    void SetDiveMaterials(bool dive)
    {
        if (dive)
        {
            for (int i = 0; i < diveMatSwappers.Length; i++)
            {
                diveMatSwappers[i].Dive();
            }
        }
        else
            for (int i = 0; i < diveMatSwappers.Length; i++)
            {
                diveMatSwappers[i].Surface();
            }

        // Applies _Masked to the body material as it is after the swap.
        CheckMasked();
    }

    public void Speak()
    {
        if (SpeakClip && aSource)
        {
            // The eye animation runs for the clip's length, in step with the sound.
            StartCoroutine(eye.Speak(SpeakClip.length));

            aSource.PlayOneShot(SpeakClip);
        }
    }
}
