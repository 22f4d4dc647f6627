/*
 * Fades a full-screen GUITexture between its starting colour and a transparent copy of it. Fade
 * schedules ToBlackStart or ToClearStart with Invoke after a delay and stores the duration. Those
 * methods set the direction flags and start time, and Update lerps the colour every frame. A
 * finished fade to clear disables the texture, optionally the main camera's GUILayer, and this
 * component; ToBlackStart enables them again.
 */
using UnityEngine;

public class ScreenFader : MonoBehaviour {
	
	public bool KillGUILayer;

	bool fadeIn;
	bool fadeOut;
	
	const string toBlackString = "ToBlackStart";
	const string toClearString = "ToClearStart";
	
	Color opaque;
	Color transparent;
	
	GUILayer guiLayer;

	float fadeTimer;
	float startTime;
    float lerper;

	void Awake()
	{
		if(KillGUILayer){
			guiLayer = Camera.main.transform.GetComponent<GUILayer>();
		}

		// The colour set on the texture beforehand is the fully faded-in colour.
		opaque = GetComponent<GUITexture>().color;
        transparent = new Color (opaque.r, opaque.g, opaque.b, 0);

        // Sized to the screen at Awake, in pixels.
        GetComponent<GUITexture>().pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
    }
	
	void Update ()
	{
		if(fadeIn){
			FadeToClear();
		}
		if(fadeOut){
			FadeToColor();
		}
	}
	
	void FadeToClear (){
		
        // Example: fadeTimer 2 with 1 s elapsed gives 0.5, a half-way colour. Color.Lerp clamps
        // values above 1.
        lerper = (Time.time - startTime) / fadeTimer;
		GetComponent<GUITexture>().color = Color.Lerp(opaque, transparent, lerper);

        if (lerper >= 1)
        {
			GetComponent<GUITexture>().enabled = false;
			if(KillGUILayer)
			{
				guiLayer.enabled = false;
			}
			fadeIn = false;
			// Disabling stops Update until ToBlackStart re-enables the component.
			this.enabled = false;
		}
	}
	void FadeToColor (){

        lerper = (Time.time - startTime) / fadeTimer;
		GetComponent<GUITexture>().color = Color.Lerp(transparent, opaque, lerper);
        if (lerper >= 1)
        {
			// The overlay stays fully shown and the component stays enabled.
			fadeOut = false;
		}
	}

	
	public void Fade (bool toBlack, float delay, float seconds)
	{
		if(toBlack)
		{
			Invoke(toBlackString, delay);
		}
		else
		{
			Invoke(toClearString, delay);
		}
		// Stored at once, so a second call before the delay ends changes the duration of the fade
		// already scheduled.
		fadeTimer = seconds;
	}
	
	void ToBlackStart()
	{
		this.enabled = true;
		
		fadeIn = false;
		fadeOut = true;
		
		startTime = Time.time;
				
		GetComponent<GUITexture>().enabled = true;
		if(KillGUILayer){
			guiLayer.enabled = true;
		}
		
	}
	
	void ToClearStart()
	{				
		fadeIn = true;
		fadeOut = false;
		startTime = Time.time;
	}
}
