using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The characters the player owns come down to the surface as friends, through the character
/// dropper like the prize machine's prizes. Dropped location prizes are cleared as a dive starts.
/// </summary>
public class Friends : MonoBehaviour
{
    const float dropPause = 1.5f;

    public List<Friend> SpawnedFriends = new List<Friend>();
    public List<FallToSurface> SpawnedLocations = new List<FallToSurface>();

    Unlockables unlockables;
    SkyDropper characterDropper;

    void Awake()
    {
        unlockables = FindObjectOfType<Unlockables>();
        characterDropper = GameObject.Find("CharacterDropper").GetComponent<SkyDropper>();
    }

    void Start()
    {
        Restart();
    }

    public void GameStart()
    {
        for (int i = 0; i < SpawnedLocations.Count; i++)
        {
            if (SpawnedLocations[i])
                Destroy(SpawnedLocations[i].gameObject);
        }
        SpawnedLocations.Clear();
    }

    /// <summary>
    /// Back at the surface: every owned character that isn't there yet comes down.
    /// </summary>
    public void Restart()
    {
        // Indices 0 and 1 are the random pick and the free default, which have no friend.
        for (int i = 2; i < unlockables.ShopCharacters.Length; i++)
        {
            if (PlayerPrefs.GetInt(unlockables.ShopCharacters[i].ThisIAP.ToString()) == 1)
                PurchasedFriend(i);
        }
    }

    public void RestoreSpawning(string productId)
    {
        for (int i = 2; i < unlockables.ShopCharacters.Length; i++)
        {
            if (unlockables.ShopCharacters[i].ThisIAP.ToString() == productId)
                PurchasedFriend(i);
        }
    }

    public void PurchasedFriend(int shopIndex)
    {
        for (int i = 0; i < SpawnedFriends.Count; i++)
        {
            if (SpawnedFriends[i] && SpawnedFriends[i].ShopIndex == shopIndex)
                return;
        }
        // Dropper indices are the shop index minus 2, as in PrizeMachine.DropThis.
        Friend friend = characterDropper.DropSingle(shopIndex - 2, dropPause).GetComponent<Friend>();
        friend.ShopIndex = shopIndex;
        SpawnedFriends.Add(friend);
    }
}
