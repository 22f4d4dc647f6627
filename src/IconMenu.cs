/*
 * Controls the main menu icons: it fades all child GUI elements in or out together. ButtonPushed
 * dispatches by id to a shop, the score board or the top menu, moving the camera there through
 * CameraController. Showing the icons also deactivates all three panels, so returning to the menu
 * leaves none of them active.
 */
using UnityEngine;

public class IconMenu : MonoBehaviour
{
    public GameObject CharacterShop, LocationShop, TopMenu;
    ShopSlider characterShop, locationShop;
    GUIelement[] Elements;
    APGameCenterManager aPGameCenterManager;
    CameraController camController;
    Gameplay gameplay;

    void Awake ()
    {
        gameplay = FindObjectOfType<Gameplay>();
        camController = FindObjectOfType<CameraController>();
        aPGameCenterManager = FindObjectOfType<APGameCenterManager>();
        Elements = GetComponentsInChildren<GUIelement>();
        characterShop = CharacterShop.GetComponentInChildren<ShopSlider>();
        locationShop = LocationShop.GetComponentInChildren<ShopSlider>();
    }

    public void HideIcons ()
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            Elements[i].FadeOutGUI();
        }
    }
    public void ShowIcons ()
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            Elements[i].FadeInGUI();
        }
        CullObjects();
    }

    void CullObjects ()
    {
        CharacterShop.SetActive(false);
        LocationShop.SetActive(false);
        TopMenu.SetActive(false);
    }

    /// <summary>
    /// id 0 opens the character shop, 1 the location shop, 2 shows scores or asks the player to
    /// sign in first, and 3 opens the top menu; any other id does nothing.
    /// </summary>
    void ButtonPushed (int id)
    {
        if (id == 0)
        {
            // The shop is activated before GetPrices and the camera move, so its slider is active
            // when it is used.
            CharacterShop.SetActive(true);
            characterShop.GetPrices();
            camController.GotoMenu(CharacterShop.transform, false, false, characterShop);
            HideIcons();
        }
        else if (id == 1)
        {
            LocationShop.SetActive(true);
            camController.GotoMenu(LocationShop.transform, false, true, locationShop);
            locationShop.GetPrices();
            HideIcons();
            gameplay.CurrentLocation.CloudFade(false);
        }
        else if (id == 2)
        {
            if (aPGameCenterManager.PlayerAuthenticated())
            {
                aPGameCenterManager.ShowScores();
            }
            else
            {
                aPGameCenterManager.Authenticate(true);
            }
            
        }
        else if (id == 3)
        {
            camController.GotoMenu(TopMenu.transform, false, true, null);
            TopMenu.SetActive(true);
            CharacterShop.SetActive(false);
            LocationShop.SetActive(false);
            HideIcons();
            gameplay.CurrentLocation.CloudFade(false);
        }
    }
}
