/*
 * Pooled puffer that swims along its facing, with Dir setting the sign, and removes itself once
 * outside the play area. On any trigger it spawns a bloated puffer. Unless the player is
 * invincible, it also kills the player with oxygen capped at 20 and pushes the player away.
 * NewPlayerCharacter must be called before any trigger.
 */
using UnityEngine;

public class Puffer : MonoBehaviour
{
    const float swimSpeedRed = 4f;
    const float swimSpeedBlue = 2f;

    public bool InGame;

    public bool ColorShifted = false;

    float swimSpeed;

    public int Dir = 1;

    Gameplay gameplay;

    PlayerFish player;

    LevelSpawner levelSpawner;

    void Awake()
    {
        gameplay = FindObjectOfType<Gameplay>();
        levelSpawner = FindObjectOfType<LevelSpawner>();

        if (ColorShifted)
            swimSpeed = swimSpeedBlue;
        else
            swimSpeed = swimSpeedRed;
    }

    void Update()
    {
        if (InGame)
        {
            transform.Translate(transform.forward * Time.deltaTime * Dir * swimSpeed, Space.Self);

            if (!gameplay.InGameCheck(transform.position))
                UnSpawn();
        }
    }

    void OnTriggerEnter()
    {
        levelSpawner.SpawnPufferBloated(transform, ColorShifted);

        if (!player.Invincible)
        {
            player.Die(false,false, 20);
            player.Pushed(transform.position, 3f);
            UnSpawn();
        }
        else
            UnSpawn();
    }

    public void Spawn()       
    {
        InGame = true;
    }

    public void UnSpawn()       
    {
        InGame = false;

        // Parked at z = -85 and deactivated until the spawner uses it again.
        transform.position = Vector3.back * 85;

        gameObject.SetActive(false);
    }

    public void NewPlayerCharacter(PlayerFish newPlayer)
    {
        player = newPlayer;
    }
}
