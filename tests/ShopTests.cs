/*
 * Each test drives a shop through Play.Do scripts of presses, swipes and timed waits, then checks
 * the highlighted item, the name on screen, the saved PlayerPrefs, the camera height and the fish
 * or friends that were spawned. Open is the shared entry step, and it fails a test early if the
 * shop has not settled. Purchases and restores only succeed for keys first passed to
 * Services.MarkPaid; without that, the payment fails and an error dialog is logged.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Presses the named icon, waits three seconds for the shop to slide in, finds the shop object
    /// by name and requires ShopReady, so later swipes act on a settled slider.
    /// </summary>
    static ShopSlider Open(string icon, string shop)
    {
        Play.Do("press " + icon, "wait 3");
        ShopSlider slider = GameObject.Find(shop).GetComponentInChildren<ShopSlider>();
        Assert.True(slider.ShopReady);
        return slider;
    }

    [Fact]
    public void TheCharacterShopBrowsesSelectsAndTheFishChanges()
    {
        // character_gold=1 lets the Gold character be selected; without that pref the fourth test
        // finds the same item locked.
        Gameplay gameplay = Play.Game("--prefs", Play.Prefs("character_gold=1"));
        PlayerFish before = Play.Fish;
        ShopSlider shop = Open("CharacterIcon", "CharacterShop");
        // The character shop moves the camera down to y -50 and hides the menu score; after
        // leaving, the camera goes back to 0.
        Assert.Equal(-50, Camera.main.transform.position.y, 1);
        Assert.Null(Play.Shown("MenuScore"));
        Assert.Equal("Diver", Play.Shown("SelectedName"));
        // A -300 swipe lands on index 5 (Gold); +60 steps back one item to Space Gray, and -60
        // returns to Gold.
        Play.Do("swipe ShopSlider -300", "wait 1");
        Assert.Equal(5, shop.CurrentHighlight.ShopItemIndex);
        Assert.Equal("Gold", Play.Shown("SelectedName"));
        Assert.True(shop.selectButton.GetComponent<Renderer>().isVisible);
        Play.Do("swipe ShopSlider 60", "wait 1");
        Assert.Equal("Space Gray", Play.Shown("SelectedName"));
        Play.Do("swipe ShopSlider -60", "wait 1", "press SelectButton", "wait 0.2");
        Assert.Equal(5, PlayerPrefs.GetInt(ShopSlider.CharacterShopSelection));
        Assert.Equal("Gold(Clone)", Play.Fish.name);
        // Selecting replaces the fish, so the earlier reference is destroyed and converts to
        // false.
        Assert.False(before);
        Play.Do("wait 3");
        Assert.Equal(0, Camera.main.transform.position.y, 1);
        Assert.False(gameplay.OptionsMenu);
        Assert.NotNull(Play.Shown("MenuScore"));
        // A tap at this screen point starts the dive.
        Play.Do("tap 540 1500");
        Assert.True(gameplay.GameOn);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheBackArrowLeavesTheShopAndTheRandomPickShowsItsName()
    {
        Play.Game();
        ShopSlider shop = Open("CharacterIcon", "CharacterShop");
        // A +150 swipe reaches index 0, the RANDOM pick.
        Play.Do("swipe ShopSlider 150", "wait 1");
        Assert.Equal(0, shop.CurrentHighlight.ShopItemIndex);
        Assert.Equal("RANDOM", Play.Shown("SelectedName"));
        Play.Do("press BackArrow", "wait 3");
        Assert.False(shop.ShopReady);
        Assert.Equal(0, Camera.main.transform.position.y, 1);
        // Leaving by the back arrow without selecting keeps the default Diver.
        Assert.Equal("Diver(Clone)", Play.Fish.name);
    }

    [Fact]
    public void TheLocationShopSelectsAnotherLocation()
    {
        // location_tpb=1 makes TPB selectable while Lagoon stays the starting location.
        Gameplay gameplay = Play.Game("--prefs", Play.Prefs("location_tpb=1"));
        Assert.Equal("Lagoon", gameplay.CurrentLocation.name);
        ShopSlider shop = Open("LocationIcon", "LocationShop");
        // The location shop moves the camera up to y 450.
        Assert.Equal(450, Camera.main.transform.position.y, 1);
        Play.Do("swipe ShopSlider -100", "wait 1");
        Assert.Equal("TPB", Play.Shown("SelectedName"));
        Play.Do("press SelectButton", "wait 3");
        Assert.Equal("TPB", gameplay.CurrentLocation.name);
        // The old location is removed from the scene, so Find returns nothing.
        Assert.False(GameObject.Find("Lagoon"));
        // TPB is stored as index 2 of the location shop.
        Assert.Equal(2, PlayerPrefs.GetInt(ShopSlider.LocationShopSelection));
        Assert.Equal(0, Camera.main.transform.position.y, 1);
    }

    [Fact]
    public void ALockedItemShowsItsPriceAndBuyingItFailsUnpaidAndTheShopRecovers()
    {
        Play.Game();
        ShopSlider shop = Open("CharacterIcon", "CharacterShop");
        Play.Do("swipe ShopSlider -300", "wait 1");
        ShopItem item = shop.CurrentHighlight;
        Assert.True(item.Locked);
        Assert.Equal("$0.99", shop.purchaseButton.transform.FindChild("Text").GetComponent<TextMesh>().text);
        Assert.Equal(ButtonFlash.State.Shown, shop.purchaseButton.MyState);
        // With no MarkPaid call, the payment fails: the back arrow is grayed during the attempt
        // and an error dialog follows.
        Play.Do("press PurchaseButton", "wait 0.2");
        Assert.True(Play.Logged("Setting BackArrow to gray"));
        Assert.True(Play.Logged("dialog: Error | Payment not completed | OK"));
        Assert.True(item.Locked);
        // The item's IAP key stays 0 in PlayerPrefs, and both buttons return to Shown.
        Assert.Equal(0, PlayerPrefs.GetInt(item.ThisIAP.ToString()));
        Assert.Equal(ButtonFlash.State.Shown, shop.backButton.MyState);
        Assert.Equal(ButtonFlash.State.Shown, shop.purchaseButton.MyState);
        // The dialog must be answered before the back arrow leaves the shop.
        Play.Do("answer OK", "press BackArrow", "wait 3");
        Assert.Equal(0, Camera.main.transform.position.y, 1);
    }

    [Fact]
    public void APaidPurchaseUnlocksTheItemAndTheCharacterComesAsAFriend()
    {
        Play.Game();
        ShopSlider shop = Open("CharacterIcon", "CharacterShop");
        Play.Do("swipe ShopSlider -300", "wait 1");
        ShopItem item = shop.CurrentHighlight;
        // Marking this item's IAP key as paid lets the same press succeed.
        Services.MarkPaid(item.ThisIAP.ToString());
        Play.Do("press PurchaseButton", "wait 0.2");
        Assert.False(item.Locked);
        Assert.Equal(1, PlayerPrefs.GetInt(item.ThisIAP.ToString()));
        Assert.Equal(ButtonFlash.State.Shown, shop.selectButton.MyState);
        // Exactly one friend spawns, and it carries the shop index of the bought item.
        Friend friend = Assert.Single(Play.Find<Friends>().SpawnedFriends);
        Assert.Equal(item.ShopItemIndex, friend.ShopIndex);
    }

    [Fact]
    public void RestoreFindsNoPurchaseAndTheButtonsComeBack()
    {
        Play.Game();
        // The restore button lives in the menu opened by MenuIcon.
        Play.Do("press MenuIcon", "wait 3");
        ButtonFlash restore = GameObject.Find("RestoreButton").GetComponent<ButtonFlash>();
        Play.Do("press RestoreButton", "wait 0.1");
        // The button is grayed while the restore runs and is shown again by 0.2 seconds.
        Assert.True(Play.Logged("Setting RestoreButton to gray"));
        Play.Do("wait 0.1");
        Assert.Equal(ButtonFlash.State.Shown, restore.MyState);
        Assert.True(Play.Logged("dialog: No purchases found | If have made any purchases, please check for internet access | OK"));
    }

    [Fact]
    public void RestoreUnlocksWhatWasPaidAndItsCharacterComes()
    {
        Play.Game();
        // Restore finds this key paid, stores 1 under it, reports one item and spawns Rose as the
        // friend.
        Services.MarkPaid("character_rose");
        Play.Do("press MenuIcon", "wait 3", "press RestoreButton", "wait 0.2");
        Assert.Equal(1, PlayerPrefs.GetInt("character_rose"));
        Assert.True(Play.Logged("dialog: Success! | Restored 1 items | OK"));
        Assert.Equal("Rose(Clone)", Assert.Single(Play.Find<Friends>().SpawnedFriends).name);
    }
}
