/*
 * Represents one shop item. InitialLockStatus keeps its unlocked state in PlayerPrefs under the
 * IAPType name, where 1 means unlocked, and creates the key as 0 when it is missing. The none type
 * is always unlocked. In LateUpdate, a highlighted item spins and moves to the ShopSlider's
 * highlight point, while the others ease back to Pos and StartEuler. Prize machine use skips this
 * movement, freezes the animator on a random idle frame and disables the Eye component;
 * PrizeMachineDisable restores both.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour {

	/// <summary>
	/// Value names are used as PlayerPrefs keys, so renaming one changes the stored key.
	/// </summary>
	public enum IAPType
	{
		none,
		location_tpb,
		character_ruby,
		character_silver,
		character_spacegray,
		character_gold,
		character_conrad,
		character_rose,
		character_margaret,
		character_bowler,
		character_alice,
		character_rainbow,
		character_jeanpoisson,
	}
	const float selectedSpin = 25;

	public IAPType ThisIAP;
	
	public bool GotPrice;
	public bool RetractedFin;
	public int PrizeMachineBG = 3;

	public float YOffset;

	public bool UsedByPrizeMachine;

	Eye eye;

	public ShopItemLock MyLock;
	public int ShopItemIndex;
	public bool Locked;
	public bool Highlighted;

	public Vector3 Pos;
	public Vector3 StartEuler;

	public string PriceString = string.Empty;

	private float selectedLerp;
	private float prizeMachineAnimSpeed;

	public ShopSlider MyShopSlider;
	Animator anim;

	int idle = Animator.StringToHash("Idle");

    public void InitialLockStatus()
    {        
		string item = ThisIAP.ToString();

		if(ThisIAP == IAPType.none)
		{
			Locked = false;
			PlayerPrefs.SetInt(item, 1);
		}
		else{
	        if (PlayerPrefs.HasKey(item))
	        {
	            if (PlayerPrefs.GetInt(item) == 1)
	            {
	                Locked = false;
				}
	            else
	            {
	                Locked = true;
				}				
			}
	        else
	        {
	            PlayerPrefs.SetInt(item, 0);
	            Locked = true;
			}
		}
    }

	void Start()
	{
		anim = GetComponentInChildren<Animator>();
		eye = GetComponentInChildren<Eye>();
	}

	void LateUpdate () 
	{
		if(!UsedByPrizeMachine){
			if(Highlighted)
			{
				// selectedLerp restarts at 0 in HighlightMe and reaches 1 after 1/CloserSpeed
				// seconds, when the item lands on the target.
				selectedLerp += Time.deltaTime *MyShopSlider.CloserSpeed;
				transform.Rotate(Vector3.up * selectedSpin * Time.deltaTime, Space.World);
				transform.position = Vector3.Lerp(transform.position, MyShopSlider.HighlightPosition.position + Vector3.up * YOffset, selectedLerp);
			}			
			else
			{
				// Moves a fraction of the remaining distance each frame, so the item slows as it
				// nears Pos.
				transform.localPosition = Vector3.Lerp(transform.localPosition, Pos + Vector3.up * YOffset, Time.deltaTime * MyShopSlider.GoBackSpeed);
				transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, StartEuler, Time.deltaTime * MyShopSlider.GoBackSpeed);
			}			
		}		
	}

	public void Unlock(bool silent)
	{
		// Only changes the in-memory flag; PlayerPrefs is not written here.
		Locked = false;

		if(MyLock)
			MyLock.Unlock(silent);
	}

	public void HighlightMe()
	{
		Highlighted = true;
		selectedLerp = 0;
	}

	public void PrizeMachineEnable()
	{		
		UsedByPrizeMachine = true;

		if(eye)
		{
			eye.OpenEye();
			
			eye.enabled = false;
		}
		if(anim)
		{
			// A random start point keeps items from animating in step; speed 0 below holds that
			// frame.
			anim.Play(idle, -1, Random.value);

			// Restored in PrizeMachineDisable; that call leaves speed at 0 if no speed was saved
			// here before.
			prizeMachineAnimSpeed = anim.speed;
			anim.speed = 0;			
		}
	}

	public void PrizeMachineDisable()
	{
		UsedByPrizeMachine = false;
		
		if(eye)
			eye.enabled = true;

		if(anim)
			anim.speed = prizeMachineAnimSpeed;
	}

	public void Initialize()
	{
		if(anim)
			anim.Play(idle, -1, Random.value);
	}

	public void Deselect(){
		Highlighted = false;
		transform.localEulerAngles = StartEuler;
	}

	public void Reset()
	{
		transform.localPosition = Pos;
		transform.localEulerAngles = StartEuler;
	}

}
