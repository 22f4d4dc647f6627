/*
 * An eel hazard that, while InGame, swims along its forward axis and flashes a short electric
 * field every 2–3 s when visible. An invincible player who touches it knocks it away as a
 * spinning, fading propeller until it unspawns. Any other player is shocked and killed, and the
 * eel freezes until DisableField runs. UnSpawn parks and deactivates it, and Spawn restores the
 * normal mesh. NewPlayerCharacter must be called before any collision, because OnTriggerEnter
 * reads player.
 */
using UnityEngine;

public class Eel : MonoBehaviour {
    public AudioClip PropellerClip;
    private Renderer rend;
    public bool InGame = false;
    private Renderer field;
    private PlayerFish player;
    /// <summary>
    /// Method name for Invoke; CancelInvoke in OnTriggerEnter also drops it.
    /// </summary>
    private const string disable = "DisableField";
    /// <summary>
    /// While true, Update skips all movement, panning and flashing.
    /// </summary>
    private bool freeze;
    private bool hit;
    private float fieldTimer = 0.5f;
    private float fieldTimerShort = 0.1f;
    private float eelSpeed = 2.5f;
    private const string playerString = "Player";
    private Vector3 propDir;
    private Renderer propeller;
    private float propY = 0.3f;
    private float propX = -0.9f;
    private float propZ;
    private float spinSpeed = 1800f;
    private int spinDir = 1;
    /// <summary>
    /// Opacity sent to the _Op shader property. It falls from 1 at 0.5 per second, so the
    /// knock-away lasts about 2 s.
    /// </summary>
    private float propOp = 1f;
    private Eye eyes;
    private int propOpID;
    private Material propMat;
    private Vector3 propellerEulerLeft = new Vector3(0, 270, 0);
    private Vector3 propellerEulerRight = new Vector3(180, 270, 0);
    private float randPropZ;
    private float nextShortField;
    private Gameplay gameplay;

    public int Dir = 1;

    void Awake() {
        propOpID = Shader.PropertyToID("_Op");
        eyes = transform.GetComponentInChildren<Eye>();
        propeller = transform.FindChild("Propeller").GetComponent<Renderer>();
        propMat = propeller.material;
        gameplay = FindObjectOfType<Gameplay>();
        field = transform.FindChild("electricField").GetComponent<Renderer>();
        DisableField();
        // The first short flash comes within 1 s of Awake.
        nextShortField = Time.time + Random.value;
        rend = transform.FindChild("eelMesh1").GetComponent<Renderer>();
    }

    void Update() {
        if (InGame) {
            if (!freeze) {
                GetComponent<AudioSource>().panStereo = ScreenToWorldHelper.AudioPan(transform.position.z);
                if (hit) {
                    // Fading, spinning and flying off all depend on frame time.
                    propOp -= Time.deltaTime * 0.5f;
                    transform.Rotate(Vector3.left * Time.deltaTime * spinSpeed * spinDir);
                    // The rest of this frame's knock-away movement still runs after UnSpawn.
                    if (propOp <= 0)
                        UnSpawn();
                    // X and Y stay fixed while Z drifts by randPropZ per second; the factor of 50
                    // sends the eel quickly off screen.
                    propDir = new Vector3(propX, propY, propZ);
                    propZ += randPropZ * Time.deltaTime;
                    transform.Translate(propDir * Time.deltaTime * 50f);
                    propMat.SetFloat(propOpID, propOp);
                }
                else {
                    // Leaving the play area removes the eel before it swims further.
                    if (!gameplay.InGameCheck(transform.position)) UnSpawn();
                    Swim();
                    RandomElectro();
                }
            }
        }
    }

    void RandomElectro() {
        if (Time.time > nextShortField) {
            // Schedules the next flash 2 to 3 s from now.
            nextShortField = Time.time + Random.value + 2;
            ShowElectro(fieldTimerShort);
        }
    }
    void Swim() {
        transform.Translate(transform.forward * Time.deltaTime * Dir * eelSpeed, Space.World);
    }

    void ShowElectro(float timer) {
        // An eel out of view shows no field, makes no sound and schedules no DisableField.
        if (rend.isVisible) {
            field.enabled = true;
            Invoke(disable, timer);
            GetComponent<AudioSource>().Play();
        }
    }

    void ShowPropeller() {
        rend.enabled = false;
        propeller.enabled = true;
        eyes.NoEyes();
        propOp = 1f;
    }

    void HidePropeller() {
        eyes.OpenEye();
        rend.enabled = true;
        propeller.enabled = false;
    }

    void OnTriggerEnter(Collider col) {
        if (col.CompareTag(playerString)) {
            if (player.Invincible) {
                CancelInvoke();
                DisableField();
                propZ = 0;
                // Gives a sideways drift of 0.3 to 1.3, flipped negative below when the eel is
                // ahead of the player in z.
                randPropZ = Random.value + 0.3f;
                GetComponent<AudioSource>().pitch = Random.Range(1f, 1.2f);
                GetComponent<AudioSource>().PlayOneShot(PropellerClip);
                if (transform.position.z <= player.transform.position.z) {
                    spinDir = -1;
                    propeller.transform.eulerAngles = propellerEulerRight;
                }
                else {
                    spinDir = 1;
                    randPropZ *= -1;
                    propeller.transform.eulerAngles = propellerEulerLeft;
                }
                ShowPropeller();
                hit = true;
            }
            else {
                // Cancels any pending short-flash DisableField so that it cannot end the longer
                // 0.5 s shock early.
                CancelInvoke();
                ShowElectro(fieldTimer);
                player.Die(true, false, 20f);
                // Only a shown field schedules the DisableField that ends the freeze.
                freeze = rend.isVisible;
            }
        }
    }

    /// <summary>
    /// Also lifts the freeze set by a shock.
    /// </summary>
    void DisableField() {
        field.enabled = false;
        freeze = false;
        GetComponent<AudioSource>().Stop();
    }

    public void UnSpawn() {
        InGame = false;
        hit = false;
        // Parks the eel at z −85 before deactivating it.
        transform.position = Vector3.back * 85f;
        gameObject.SetActive(false);
    }

    public void Spawn() {
        HidePropeller();
        InGame = true;
    }

    public void NewPlayerCharacter(PlayerFish newPlayer) {
        player = newPlayer;
    }
}
