using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps the characters and locations of the shops: spawns the chosen fish and hands it to every
/// script that follows the player, selects the chosen location, and pays for exploring.
/// </summary>
public class Unlockables : MonoBehaviour
{
    const int exploreCost = 50;
    const string newPlayerCharacter = "NewPlayerCharacter";

    /// <summary>
    /// Shop item prefabs in shop order: 0 is the random pick, 1 the free default, then the rest.
    /// </summary>
    public ShopItem[] ShopCharacters;
    public ShopItem[] ShopLocations;
    /// <summary>
    /// The fish and the location of each shop item, in the same order; entry 0 is unused.
    /// </summary>
    public PlayerFish[] Characters;
    public Location[] Locations;

    public PlayerFish CurrentCharacter;
    /// <summary>
    /// The items laid out in both shops, filled by ShopSlider.LayoutItems.
    /// </summary>
    public List<ShopItem> ShopItems = new List<ShopItem>();

    CoinManager coinManager;
    PrizeMachine prizeMachine;

    void Awake()
    {
        coinManager = FindObjectOfType<CoinManager>();
        // Found now: the prize machine hides itself in its Start.
        prizeMachine = FindObjectOfType<PrizeMachine>();
    }

    void Start()
    {
        SelectLocation();
        SpawnCharacter();
    }

    static bool Owned(ShopItem item)
    {
        return item.ThisIAP == ShopItem.IAPType.none || PlayerPrefs.GetInt(item.ThisIAP.ToString()) == 1;
    }

    /// <summary>
    /// The saved shop index, or for 0 a random owned item.
    /// </summary>
    int Chosen(string selectionPref, ShopItem[] items)
    {
        int index = PlayerPrefs.GetInt(selectionPref);
        if (index > 0)
            return index;
        List<int> owned = new List<int>();
        for (int i = 1; i < items.Length; i++)
        {
            if (Owned(items[i]))
                owned.Add(i);
        }
        return owned[Random.Range(0, owned.Count)];
    }

    public void SpawnCharacter()
    {
        int index = Chosen(ShopSlider.CharacterShopSelection, ShopCharacters);
        if (CurrentCharacter)
        {
            CurrentCharacter.KillGear();
            // Hidden at once, so the new fish's scripts can't find the old one before it is gone.
            CurrentCharacter.gameObject.SetActive(false);
            Destroy(CurrentCharacter.gameObject);
        }
        CurrentCharacter = Instantiate(Characters[index]);

        // Pooled hazards wait inactive between spawns, so the whole tree under every root is told.
        Transform[] all = FindObjectsOfType<Transform>();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].parent != null)
                continue;
            foreach (MonoBehaviour script in all[i].GetComponentsInChildren<MonoBehaviour>(true))
            {
                MethodInfo method = script.GetType().GetMethod(newPlayerCharacter);
                if (method != null)
                    method.Invoke(script, new object[] { CurrentCharacter });
            }
        }
    }

    public void SelectLocation()
    {
        int index = Chosen(ShopSlider.LocationShopSelection, ShopLocations);
        for (int i = 1; i < Locations.Length; i++)
            Locations[i].gameObject.SetActive(i == index);
        Locations[index].Select();
    }

    public bool EverythingUnlocked()
    {
        for (int i = 0; i < ShopItems.Count; i++)
        {
            if (!Owned(ShopItems[i]))
                return false;
        }
        return true;
    }

    public void Explore()
    {
        coinManager.Withdraw(exploreCost);
        // Run here, as the prize machine is inactive until the coroutine shows it.
        StartCoroutine(prizeMachine.RandomizePrize());
    }

    /// <summary>
    /// After a death: the dead fish dropped its gear, so a whole one takes its place.
    /// </summary>
    public void Reset()
    {
        SpawnCharacter();
    }
}
