/*
 * A pooled jellyfish hazard that Spawn and UnSpawn switch between active physics and a parked,
 * kinematic state. While InGame, Update trails two detached tail bones toward targets, pans its
 * audio by z, unspawns when InGameCheck fails, and plays a squash animation and sound on sudden
 * speed-ups. An invincible player touching it makes it splash and unspawn. Non-harmless jellies
 * hold a CatchPlayer trigger that is reset on unspawn. The player must be set through
 * NewPlayerCharacter before a trigger or GotPlayer fires.
 */
using UnityEngine;

public class Jellyfish : MonoBehaviour
{
    public AudioClip SplashClip;

    const string playerString = "Player";
    /// <summary>
    /// Hit sounds are limited to one per 0.3 seconds; harmless jellies use the faster tail speed of
    /// 7, others 3.
    /// </summary>
    const float hitSoundTimer = 0.3f, longTailSpeed = 3f, shortTailSpeed = 7f;
    float hitSoundTime;

    public bool InGame;
    Animator anim;
    Transform tail, tailMid, tailMidTarget, tailTarget;
    float tailSpeed;

    int eat = Animator.StringToHash("Eat"),
    flat = Animator.StringToHash("Flat"),
    tall = Animator.StringToHash("Tall"),
    idle = Animator.StringToHash("Idle");

    PlayerFish player;
    CatchPlayer cPlayer;
    Gameplay gameplay;
    JellySplash splash;
    float lastMagnitude;
    public bool Harmless;
    bool hasPlayer;
    Vector3 holdOffset;

    Renderer tailRenderer;
    AudioSource aSource;
    Rigidbody rBody;

    void Awake()
    {
        rBody = GetComponent<Rigidbody>();
        aSource = GetComponent<AudioSource>();
        tailRenderer = transform.FindChild("jellyTailMesh").GetComponent<Renderer>();
        tailTarget = transform.FindChild("Jellyroot/tailTarget");
        tailMidTarget = transform.FindChild("Jellyroot/midTarget");
        // Offset from the middle target to the tail target, taken at rest; Update uses it to pin
        // the tail under the middle bone while holding a player.
        holdOffset = tailTarget.position - tailMidTarget.position;
        gameplay = FindObjectOfType<Gameplay>();
        anim = GetComponent<Animator>();
        tail = transform.FindChild("Jellyroot/tail");
        tailMid = transform.FindChild("Jellyroot/tailMid");
        if (Harmless)
        {
            tailSpeed = shortTailSpeed;
        }
        else {
            tailSpeed = longTailSpeed;
        }
        // Only non-harmless jellies look up a CatchPlayer, and only they reset it in UnSpawn.
        if (!Harmless)
            cPlayer = transform.FindChild("Jellyroot/triggerBottom").GetComponent<CatchPlayer>();
        splash = FindObjectOfType<JellySplash>();
    }

    void Start()
    {
        // Reparenting moves the tail bones out from under the body, so they trail behind through
        // the Lerp in Update instead of moving rigidly with it.
        tail.parent = transform.parent;
        tailMid.parent = transform.parent;
    }

    public void GotPlayer()
    {
        player.Die(false, true, 25f);
        anim.SetBool(eat, true);
        hasPlayer = true;
    }

    void Update()
    {
        if (InGame)
        {
            aSource.panStereo = ScreenToWorldHelper.AudioPan(transform.position.z);

            // At 60 fps with speed 3, the tail closes 5% of the gap each frame and the middle bone
            // 10%.
            float smooth = Time.deltaTime * tailSpeed;
            if (!hasPlayer)
            {
                tail.position = Vector3.Lerp(tail.position, tailTarget.position, smooth);
                tailMid.position = Vector3.Lerp(tailMid.position, tailMidTarget.position, smooth * 2f);
                tail.rotation = Quaternion.Lerp(tail.rotation, transform.rotation, smooth);
                tailMid.rotation = Quaternion.Lerp(tailMid.rotation, transform.rotation, smooth * 2f);
            }
            else
            {
                tail.position = tailMid.position + holdOffset;
            }

            if (!gameplay.InGameCheck(transform.position))
            {
                UnSpawn();
            }
            // A jump in squared speed above 1.5 times last frame's counts as a hit: going from 4
            // to 7 triggers it. Mostly sideways (z) hits use Tall, others Flat.
            if (rBody.velocity.sqrMagnitude > lastMagnitude * 1.5f)
            {
                if (Mathf.Abs(rBody.velocity.z) > Mathf.Abs(rBody.velocity.y))
                {
                    anim.SetTrigger(tall);
                }
                else {
                    anim.SetTrigger(flat);
                }
                if (Time.time > hitSoundTime + hitSoundTimer)
                {
                    aSource.pitch = Random.Range(1f, 1.2f);
                    // Stopping first restarts the clip from the beginning.
                    aSource.Stop();
                    aSource.Play();
                    hitSoundTime = Time.time;
                }
            }
            lastMagnitude = rBody.velocity.sqrMagnitude;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag(playerString) && player.Invincible)
        {
            splash.DoSplash(transform.position, Harmless);
            aSource.pitch = Random.Range(1f, 1.2f);
            aSource.PlayOneShot(SplashClip);
            UnSpawn();
        }
    }

    public void UnSpawn()
    {
        // Interpolation is switched off before the teleport to the parked position, so the jump is
        // not smoothed.
        rBody.interpolation = RigidbodyInterpolation.None;
        InGame = false;
        rBody.isKinematic = true;
        transform.position = Vector3.forward * 90f;
        if (tailTarget)
        {
            tail.position = tailTarget.position;
            tailMid.position = tailMidTarget.position;
            tail.rotation = transform.rotation;
            tailMid.rotation = tail.rotation;
        }
        if (!Harmless)
            cPlayer.Reset();
        anim.SetBool(eat, false);
        hasPlayer = false;
        tailRenderer.enabled = false;
    }

    public void Spawn()
    {
        InGame = true;
        rBody.isKinematic = false;
        // Integer Random.Range gives a yaw from -20 to 19; starting the idle animation at a random
        // point keeps jellies from pulsing in sync.
        transform.localEulerAngles = new Vector3(0f, Random.Range(-20, 20), 0f);
        rBody.velocity = Vector3.zero;
        tail.position = tailTarget.position;
        tailMid.position = tailMidTarget.position;
        tail.rotation = transform.rotation;
        tailMid.rotation = tail.rotation;
        tailRenderer.enabled = true;
        rBody.interpolation = RigidbodyInterpolation.Interpolate;
        anim.Play(idle, -1, Random.value);
    }

    public void NewPlayerCharacter(PlayerFish newPlayer)
    {
        player = newPlayer;
    }
}
