/*
 * Bloated puffer thrown by physics from a spawner's position. It parks itself at z = 100 once it
 * leaves the play area. Spawn reads player, so NewPlayerCharacter has to run first.
 */
using UnityEngine;

public class PufferBloated : MonoBehaviour
{
    const float spinSpeed = 100;
    const float spinSpeedFast = 4000;
      
    bool inGame = false;

    Gameplay gameplay;

    Vector3 spin;

    Vector3  pushDir;

    PlayerFish player;

    AudioSource aSource;

    Rigidbody rBody;

    public Material[] ColorVariations;
    Renderer myRenderer;

    void Awake()
    {
        rBody = GetComponent<Rigidbody>();

        aSource = GetComponent<AudioSource>();

        myRenderer = transform.FindChild("pufferMeshBloated").GetComponent<Renderer>();

        gameplay = FindObjectOfType<Gameplay>();
    }

    void Start()
    {
        // Every instance starts parked and kinematic.
        UnSpawn();
    }

    void Update()
    {
        if(inGame)
            if(!gameplay.InGameCheck(transform.position))
                UnSpawn();
    }

    public void Spawn(bool colorVaried, Transform spawner)       
    {
        transform.position = spawner.position;

        transform.rotation = spawner.rotation;

        rBody.isKinematic = false;
        rBody.interpolation = RigidbodyInterpolation.Interpolate;

        // ColorVariations needs at least two materials.
        if (colorVaried)
            myRenderer.material = ColorVariations[1];
        else
            myRenderer.material = ColorVariations[0];
        
        inGame = true;

        aSource.panStereo = ScreenToWorldHelper.AudioPan(transform.position.z);
        // Slight random pitch so repeated pops sound different.
        aSource.pitch = Random.Range(1.0f, 1.1f);
        aSource.Play();

        if (player.Invincible)
        {
            // Against an invincible player it spins 40 times faster and is flung down and away
            // along z. The vector has 35 on each axis, about 49.5 units per second in all.
            spin = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f).normalized * spinSpeedFast;

            if (player.transform.position.z < transform.position.z)
                pushDir = (Vector3.down + Vector3.forward) * 35f;
            else
                pushDir = (Vector3.down + Vector3.back) * 35f;
        }
        else
        {
            spin = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f).normalized * spinSpeed;
            // Otherwise it drifts straight away from the player at 6 units per second.
            pushDir = (transform.position - player.transform.position).normalized * 6;
        }

        rBody.AddTorque(spin);
        rBody.velocity = pushDir;
    }

    public void UnSpawn()       
    {
        rBody.interpolation = RigidbodyInterpolation.None;
        inGame = false;

		// Parked at z = 100 and made kinematic, so physics leaves it still.
		transform.position = Vector3.forward * 100;
        rBody.isKinematic = true;
    }

    public void NewPlayerCharacter(PlayerFish newPlayer)
    {
        player = newPlayer;
    }
}
