using System.Collections.Generic;
using UnityEngine;

//Responsible for most of the functionality of the in-game shop, but does not handle unlocking, contains list of items etc, all handled by Unlockables.cs

public class ShopSlider : MonoBehaviour
{

	//Saying what kind of shop this is
	public enum ShopType
	{
		Character,
		Location
	}
	//used to pass to saves etc.
	public const string CharacterShopSelection = "CharacterShopSelection";     
	/// <summary>
	/// This exact string is the saved-preferences key, so changing it loses every player's stored
	/// location selection.
	/// </summary>
	public const string LocationShopSelection = "LocationlShopSelection";      

	public float
		spacing = 2.5f;            //The distance between items whilst scrolling

	public float CloserSpeed = 5f,    //The speed at which the panel navigates see-through lock scrolling to see the locked item when happening
		GoBackSpeed = 5f;          //The speed which the panel navigates back to the locked item when attempting to scroll see-through free scroll
	public float dragSpeedMutliplier = 3f,    //The scroll/drag speed multiplier when scrolling the panel
		friction = 2f;             //The rate at which the panel stops upon release
	public float adjustThreshold = 0.5f,      //How close to the center of the panel needs to be before letting go causes it to return back to center
		adjustSpeed = 2f;          //The return speed/speed at which the panel return ot center when releasing
	public float autoScrollMultiplier = 0.1f; //The multiplier for how much automatically happens when releasing before the panel stops
	public float maxScrollSpeed = 80f;        //The maximum scrolling speed
	public float sliderMargin = 1f;           //How far the panel may be dragged past its first and last item

	public ShopType TypeOfShop;              //Character/Location shop
	public ShopItemLock LockForItems;          //How to lock items with padlocks
	public ButtonFlash lockedButton,           //Shows a grey Locked text button when selecting a locked item
		selectButton,                 //Shows a green Select text button when selecting an unlocked item
		purchaseButton,               //Shows a green Purchase button with the amount written on it if there is an associated IAP for it
		backButton;                   //Shows the back arrow button

	AudioSource aSource;


	Transform slideThis;//defines the object which is going to slide over to revel things to the player

	TextMesh selectedName,//The name in text displayed above the shop panel
		purchaseText, //what is visible in the Purchase button
		purchaseTextGray;//What is in the grey purchase text underneathe the button when busy purchasing

	public ShopItem CurrentHighlight;          //The object which is currently centered in the shop
	Unlockables unlockables;                   //Where we get the list of items available in this shop
	public Transform HighlightPosition;        //Where the highlighted item is placed uppon selection

	CameraController camController;            //Used for transition the camera from shop to game
	PrizeMachine prizeMachine;                 //Gives the character shop tutorial prompts to your friends before entering the game for the 1st time
	Friends friends;                           //After purchasing the king squid friend it gives help text
	SkyPrompt explorePrompt;		

	string shopSelectionPref;
	public bool ShopReady = false;             //Shows whether the shop is currently open and selections are possible

	List<ShopItem>
		pricedItems = new List<ShopItem>();    //All the items in the shop that need to be able to receive their prices from the store. Some may be determined not to be eligible though by MonetizationManager

	float screenPixelsX;                       //The screen width in pixels
	bool pressed = false;                      //whether the player is currently dragging the panel
	float worldWidth;                          //The scree width on the x position of the shppler in world space
	float scrollSpeed;                         //used to detect how fast to move the panel
	float autoLerper = 0,                      //a o to 1 float value used by lerp to run Free scroll
		  oldSpeed;                            //when determining how fast a player drags the panel before releasing

	bool leavingShop = false;
	float sliderWidth;
	float initialScrollSpeed;
	ShopItem[] instantiatedItems;				//An array of instantiated items that fill up the shop

	bool waitingForPurchase = false;
	PaymentManager paymentManager;              //Used for getting prices and running purchases

	const float delayedLeaveTimer = 0.3f;		
	const string shopRandom = "shopRandom";		//used as a key for getting text from langauge formats
	const string cloneTag = "(Clone)";		
	const string emptyString = "";

	//Instantiating references
	void Awake()
	{
		explorePrompt = GameObject.Find ("ExplorePrompt")
			.GetComponent<SkyPrompt> ();
		paymentManager = FindObjectOfType<PaymentManager>();
		friends = FindObjectOfType<Friends>();
		prizeMachine = FindObjectOfType<PrizeMachine>();
		camController =         FindObjectOfType<CameraController>();
		HighlightPosition =     transform.FindChild("HighlightPosition");
		unlockables =           FindObjectOfType<Unlockables>();

		lockedButton =          transform.parent.FindChild ("LockedButton").GetComponent<ButtonFlash>();
		purchaseButton =        transform.parent.FindChild ("PurchaseButton").GetComponent<ButtonFlash>();
		selectButton =          transform.parent.FindChild ("SelectButton").GetComponent<ButtonFlash>();
		backButton =            transform.parent.FindChild ("BackArrow").GetComponent<ButtonFlash>();
		
		purchaseText =          purchaseButton.transform.FindChild ("Text").GetComponent<TextMesh>();
		purchaseTextGray =      purchaseButton.transform.FindChild ("TextGray").GetComponent<TextMesh>();
		selectedName =          transform.parent.FindChild ("SelectedName").GetComponent<TextMesh>();
		aSource =               GetComponent<AudioSource>();
		slideThis =             transform.FindChild ("SlideThis");

		if (TypeOfShop == ShopType.Character)
			shopSelectionPref = CharacterShopSelection;
		else if (TypeOfShop == ShopType.Location)
			shopSelectionPref = LocationShopSelection;

		// On first run the shop starts centred on index 1, not on index 0.
		if (!PlayerPrefs.HasKey (shopSelectionPref))
			PlayerPrefs.SetInt (shopSelectionPref, 1);

		screenPixelsX = Screen.currentResolution.width;
		worldWidth = ScreenToWorldHelper.Width(0);
		// Only y is kept. The slider is always re-centred on x and z so that the item positions
		// and the highlight maths can treat z 0 as the panel centre.
		transform.position = new Vector3 (0, transform.position.y, 0);

		GetComponent<BoxCollider>().size = new Vector3(0.5f, 4, ScreenToWorldHelper.Scale (transform.position.x).z);

	}

	void Start()
	{
		LayoutItems ();
	}


	void Update()
	{
		if (ShopReady && !leavingShop) {
			// Touch 0 is read only while pressed is true, and PressedMe sets it only when a press
			// lands on this collider. A purchase in progress freezes dragging.
			if (pressed && !waitingForPurchase) {		//Player manually dragging the shop
				oldSpeed = scrollSpeed;
				scrollSpeed = Input.GetTouch(0).deltaPosition.x * dragSpeedMutliplier;
				if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {	//player releasing the shop so free scroll is on
					pressed = false;
					// The release speed is the average of the last two frames, scaled down. For
					// example, 40 and 60 give 50 * 0.1 = 5, which is then clamped to
					// ±maxScrollSpeed.
					scrollSpeed = ((oldSpeed + scrollSpeed) / 2) * autoScrollMultiplier;
					scrollSpeed = Mathf.Clamp(scrollSpeed, -maxScrollSpeed, maxScrollSpeed);
					// FreeScroll decays from this value, so it must be captured at release and not
					// re-read each frame.
					initialScrollSpeed = scrollSpeed;
				}
				if (scrollSpeed != 0)
					SlideItems(scrollSpeed);

			} else if (!waitingForPurchase &&		
			           Mathf.Abs (scrollSpeed) > adjustThreshold && 
			           CurrentHighlight.ShopItemIndex != 0 && 
			           CurrentHighlight.ShopItemIndex != instantiatedItems.Length - 1) {
				FreeScroll();
			} else {								//player letting go while not near an item or scrolling too fast = adjust panel to snap center
				AdjustBackRow();
			}
		}
	}

	void SelectionLocked()							//GUI changes when selecting a locked item
	{
		selectButton.FadeOut();
		if (CurrentHighlight.GotPrice) {
			purchaseButton.FadeIn();
			lockedButton.FadeOut();
			purchaseText.text = CurrentHighlight.PriceString;
			purchaseTextGray.text = CurrentHighlight.PriceString;				

		} else {
			purchaseButton.FadeOut();
			lockedButton.Gray();
		}
	}

	void SelectionOK()												//GUI changes when selecting an unlocked item
	{
		purchaseButton.FadeOut();
		lockedButton.FadeOut();
		selectButton.FadeIn();
	}

	void AdjustBackRow()											//Snap a selection back to being in the center of the panel
	{
		// An item at local z i*spacing is centred when the panel sits at -i*spacing.
		slideThis.localPosition = Vector3.Lerp(
			slideThis.localPosition,
			new Vector3(0, 0, -CurrentHighlight.ShopItemIndex * spacing),
			Time.deltaTime * adjustSpeed);
	}

	void FreeScroll()												//For continuing to slide the panel at the scrolling speed that it currenlty has, until it reaches zero
	{
		// autoLerper reaches 1 after 1/friction seconds (0.5 s with friction 2), and the speed is
		// then 0. PressedMe resets it to 0 for the next release.
		autoLerper += Time.deltaTime * friction;
		scrollSpeed = Mathf.Lerp(initialScrollSpeed, 0, autoLerper);
		slideThis.Translate(Vector3.forward * scrollSpeed * Time.deltaTime);
		HighlightBasedOnPosition();
	}

	void SlideItems(float slide)									//Player actively sliding the items around
	{
		// Converts the pixel delta to world units. For example, a 100 px drag on a 1000 px screen
		// that is 10 units wide moves 1 unit.
		float normalized = slide / screenPixelsX;
		float hitPosition = worldWidth * normalized;
		Vector3 endResult = slideThis.localPosition + Vector3.forward * hitPosition;
		// The panel is kept between +sliderMargin and -(sliderWidth + sliderMargin), which is one
		// margin beyond the first and last items.
		if (endResult.z > sliderMargin) 
			endResult = new Vector3 (endResult.x, endResult.y, sliderMargin);
		else if (endResult.z < -sliderWidth - sliderMargin) 
			endResult = new Vector3 (endResult.x, endResult.y, -sliderWidth - sliderMargin);

		slideThis.localPosition = endResult;

		HighlightBasedOnPosition();
	}

	void HighlightBasedOnPosition()									//Detect which item is in the center right now
	{
		// Maps the panel position to the nearest item index. With 5 items and spacing 2.5,
		// conversion is 10. A position of z -5 gives 5 - (5/10)*4 = 3, so the index is 2. This
		// needs at least 2 items, or conversion is 0.
		float conversion = (instantiatedItems.Length - 1) * spacing,
			tempFloat = Mathf.Clamp( -slideThis.localPosition.z, 0, conversion),
			normalized = (instantiatedItems.Length -  ((conversion - tempFloat) / conversion) * (instantiatedItems.Length - 1));
		int index = Mathf.RoundToInt (normalized) - 1;
		if (CurrentHighlight.ShopItemIndex != index)
			NewHighlight (instantiatedItems [index], true);
	}

	void PressedMe()												//Starting to press on the panel for scrolling
	{
		if (ShopReady && !waitingForPurchase) {
			pressed = true;
			autoLerper = 0;
		}
	}

	public void StartAnimations()									//Turn on idle animations on unlocked items
	{
		ShopItemLock[] locks =  GetComponentsInChildren<ShopItemLock>();
		for (int i = 0; i < locks.Length; i++)
			locks [i].Initialize ();
		for (int i = 0; i < instantiatedItems.Length; i++)
			instantiatedItems [i].Initialize ();
	}

	public void EnableShop()										//Enaable scrolling in the shop after viewing the intro animations
	{
		ShopReady = true;
		// Indices 0 and 1 are skipped because NewHighlight always treats them as unlocked. Only
		// items whose IAP key is stored as 1 are unlocked here.
		for (int i = 2; i < instantiatedItems.Length; i++) {		//Iterate through all items in the shop and unlock those with PlayerPrefs showing that they have been purchased
			if (instantiatedItems[i].Locked && PlayerPrefs.GetInt (instantiatedItems[i].ThisIAP.ToString()) == 1)
				instantiatedItems[i].Unlock(true);
		}
		// ShopReady must already be true, or NewHighlight does nothing. The saved index is used
		// directly and must lie inside the item array.
		NewHighlight (instantiatedItems [PlayerPrefs.GetInt (shopSelectionPref)], false);			//Select the last selected item as highlight for this session
		StartAnimations();
		leavingShop = false;
	}

	public void LeaveShop()											//The code run when the back button has been pressed, also changes the camera
	{
		// Re-centring and highlighting happen before ShopReady is cleared, because NewHighlight is
		// ignored once the shop is not ready.
		slideThis.localPosition = new Vector3 (0, 0, -PlayerPrefs.GetInt(shopSelectionPref) * spacing);	//Prepare shop scroll position to has the last selected item as the center
		NewHighlight (instantiatedItems [PlayerPrefs.GetInt (shopSelectionPref)], false);
		// Which transition flag is used depends only on whether this shop sits above or below y 0.
		if (transform.position.y > 0)
			camController.GotoMenu (null, true, false, null);	//Call the CameraController that fetches the main menu, doing so from the shopSlider placed at the bottom for different transition behaviour
		else
			camController.GotoMenu (null, true, true, null);
		autoLerper = 0;												
		scrollSpeed = 0;
		ShopReady = false;
		leavingShop = true;
		friends.Restart();											//Recreate the flow of the initial episode so that _friends_ helptext is repreated
	}

	void LayoutItems()												//Instantiates all the items in the shop
	{
		ShopItem[] items;
		if (TypeOfShop == ShopType.Character)
			items = unlockables.ShopCharacters;
		else
			items = unlockables.ShopLocations;
		instantiatedItems = new ShopItem[items.Length];

		for (int i = 0; i < items.Length; i++) {					//Iterate through all items (could have come from 2 differnt unlockables lists: Location | Character)
			instantiatedItems [i] = Instantiate(items [i]);			//Create the item as a child under slideThis which performs the sliding
			instantiatedItems [i].transform.parent = slideThis; 
			// Items are spaced along z, which matches the z-based sliding and highlight maths.
			instantiatedItems [i].transform.localPosition = new Vector3(0, 0, i * spacing);
			instantiatedItems [i].Pos = instantiatedItems [i].transform.localPosition;
			instantiatedItems [i].MyShopSlider = this;
			instantiatedItems [i].StartEuler = instantiatedItems[i].transform.localEulerAngles;
			instantiatedItems [i].ShopItemIndex = i;
			instantiatedItems [i].InitialLockStatus ();
			// Index 0 is never added to the shared ShopItems list and never gets a padlock.
			if (i != 0)												//No items except under idex 0 which is the panel midpoint is added to the Unlockables array owner of all locations or characters
				unlockables.ShopItems.Add (instantiatedItems [i]);
			if (instantiatedItems [i].Locked && i != 0) {			//Exception: 0 does not get padlock as it is the center start purchased always position
				ShopItemLock LockSpawned = Instantiate (LockForItems);
				LockSpawned.MyItem = instantiatedItems [i];
				LockSpawned.transform.position = instantiatedItems [i].transform.position;
				LockSpawned.transform.parent = instantiatedItems [i].transform.parent;
				instantiatedItems [i].MyLock = LockSpawned;
			}
			// Only items with an IAP get prices requested in GetPrices and are offered to the
			// prize machine.
			if (instantiatedItems [i].ThisIAP != ShopItem.IAPType.none) {//Items that are consumable items (those purchasable multiple times) need to be stored and later have prices requested from Android OS new updates
				pricedItems.Add (instantiatedItems [i]);
				prizeMachine.PossibleItems.Add (instantiatedItems [i]);
			}
			AssignColors color = instantiatedItems [i].GetComponent <AssignColors>();
			if (color)
				color.PickColors (i - 1);
		}

		slideThis.localPosition = new Vector3(0, 0, 
		                                      -PlayerPrefs.GetInt (shopSelectionPref) * spacing);//returns the draggable panel to the last selected item
		// sliderWidth is the z of the last item, which is (count-1)*spacing. For example, 5 items
		// at 2.5 give 10.
		sliderWidth = instantiatedItems [instantiatedItems.Length - 1].transform.localPosition.z;
	}

	void UpdateComplexText()										//When the shop is open in Russian, Turkish and Portugese then some text in language format need replacing at runtime when it is visible
	{
		if (CurrentHighlight && CurrentHighlight.ShopItemIndex == 0)
			selectedName.text = PlayerPrefs.GetString(shopRandom);
	}

	public void NewHighlight(ShopItem newSelection, bool sound)		//Runs when a new item is selected and n centrer
	{
		// Every call is ignored while the shop is not ready, including calls from
		// HighlightBasedOnPosition.
		if (ShopReady) {
			CurrentHighlight = newSelection;
			if (newSelection.ShopItemIndex != 0)
				selectedName.text = CurrentHighlight.name.Replace (cloneTag, emptyString);//Don't show the text (clone) in the item name tooltip above the shop panel
			else
				UpdateComplexText();
			
			// Indices 0 and 1 always show Select, whatever their Locked flag says.
			if (CurrentHighlight.ShopItemIndex < 2)
				SelectionOK();										//index 0 is random so always unlocked, 1 is king squid always unlocked
			else if (!CurrentHighlight.Locked)
				SelectionOK();
			else
				SelectionLocked();

			// Every item except the new highlight is deselected, so only one item animates.
			for (int i = 0; i < instantiatedItems.Length; i++) {	//Iterate through all items to turn off animations on all the items except the highlighted one
				if (instantiatedItems[i] != CurrentHighlight)
					instantiatedItems [i].Deselect ();
			}

			if (sound)
				aSource.Play ();									//When initializing we do not want the selection sound

			CurrentHighlight.HighlightMe();
		}
	}

	public void GetPrices()											//Run when opening teh shop. The code checks if the Android has already replied with IAP purchase prices, otherwise it fetches the given updated prices
	{
		if (paymentManager.GotProductInfo) {
			for (int i = 0; i < pricedItems.Count; i++) 
				if (!pricedItems [i].GotPrice)
					paymentManager.GetPriceString (pricedItems [i]);
		} else
			paymentManager.Init ();
	}

	public void EnableBackButton(bool purchaseOK)					//Inactivated and hidden during an IAP transaction so re-enable that back button after purchase is done
	{
		waitingForPurchase = false;
		backButton.FadeIn();

		if (!purchaseOK) 											//When leaving a failed transaction then the purchase button is re-activated to try again
			purchaseButton.FadeIn();
	}

	/// <summary>
	/// While waitingForPurchase is true, dragging and free scrolling stop and only snap-back runs,
	/// until EnableBackButton clears it.
	/// </summary>
	void DisableBackButton()										//Inactivate the back button during an IAP transaction so the transaction is not abandoned
	{
		waitingForPurchase = true;
		backButton.Gray();
		purchaseButton.Gray();
		Debug.Log("Disabling back button");
	}

	public void PurchaseOK()										//Run if the IAP transaction succeeded, if the player has remained inside the shop by the time of purchase completion then unlocks the item
	{
		EnableBackButton (true);
		// If the player left the shop before the purchase finished, nothing is unlocked here.
		// EnableShop later unlocks items whose stored IAP key is 1.
		if (ShopReady) {
			CurrentHighlight.Unlock(false);
			SelectionOK ();
			if (TypeOfShop == ShopType.Character)
				friends.PurchasedFriend(CurrentHighlight.ShopItemIndex);
		}
		// Runs even if the shop was left, so the explore prompt disappears once nothing is left to
		// unlock.
		if (unlockables.EverythingUnlocked ())
			explorePrompt.InstaKill ();
	}

	#region SpecificButtons

	void ButtonPushed(int id)										//3 possible buttons in the shop, ids: -1 = back arrow, 0 = purchase button and 1= select button. Different behaviour for each of them
	{

		// A press on the purchase button for an item with no IAP does nothing.
		if (id == 0) {												//Purchase button differnt behaviour for some locations when purchase is not avaliable
			if (CurrentHighlight.ThisIAP != ShopItem.IAPType.none) {//No purchase avaliable for this item, but some locations have no IAP and still need a select button as they are considered unlocked
				paymentManager.BuyItem(CurrentHighlight.ThisIAP.ToString(),this);
				DisableBackButton();
			}
		} else if (id == -1) {
			LeaveShop();
		} else if (id == 1) {
			// The selection is stored before spawning or selecting, and LeaveShop then re-centres
			// the panel on this stored index.
			PlayerPrefs.SetInt (shopSelectionPref, CurrentHighlight.ShopItemIndex);
			if (TypeOfShop == ShopType.Character)
				unlockables.SpawnCharacter();
			if (TypeOfShop == ShopType.Location)
				unlockables.SelectLocation();
			LeaveShop();
		}
	}
	#endregion
}
