using UnityEngine;

//Findable Prompt, can be a store Search Button or a watch video to earn coins button
public class SkyPrompt : MonoBehaviour
{

	//Choice of prompt
	public enum PromtType
	{
		Explore,//Presents user with a search button that calls Unlockables.cs upon pressing
		Video//Asks user to watch a video for coins, only appearing the same time as there are ads ready and waiting for user input
	}
	const float speedShow = 0.03f,				//How quickly to appear
				speedHide = 0.1f;				//How quickly to disappear
	const string hideString = "Hide";				//For calling the Hide function
	const string russianTag = "<russianCurrency1>",//for swapping text in _ads for video_ text in multiple languages to customize the films per language
				 coinsTag = "<coins>";
	const string videoPrompt = "videoPrompt";	//PlayerPrefkey for getting the correct prompt
	const float margin = 0.5f;					//for scaling the text up the message and resizing the mesh under it to fit snug around the message

	public PromtType MyType;					//Either the _explore_ button or the _watch an ad_ message
	public bool Visible = false,				//Whether it is visible or not
				fadeIn = false,					//What to do in update
				fadeOut = false;
	bool startAdWhenHidden = false;
	
	bool clicked = false;						//For detecting whether the button has been pushed and hence do not do the push action several times from several touches on the button
	VideoAds videoAds;							//Used for showing _ads for video_

	TextMesh textMesh;
	Renderer textRenderer;
	AudioSource aSource;
	Unlockables unlockables;
	LanguageManager languageManager;
	Transform mesh;	

	float size = 0;								//The prompt goes from 0 to 1=fully visible

	ParticleSystem pSystem;



	void Awake ()
	{
		pSystem = GetComponentInChildren <ParticleSystem> ();
		mesh = transform.FindChild ("mesh");
		aSource = GetComponent <AudioSource> ();
		languageManager = FindObjectOfType <LanguageManager> ();
		unlockables = FindObjectOfType <Unlockables> ();
		videoAds = GetComponent <VideoAds> ();
		textMesh = transform.FindChild ("Text").GetComponent <TextMesh> ();
		textRenderer = textMesh.GetComponent <Renderer> ();
	}

	void Start ()
	{
		UpdateSize ();
		transform.localScale = Vector3.zero;
		if (MyType == PromtType.Explore)
			transform.FindChild ("ExploreButton/ButtonText").GetComponent <TextMesh> ().text = 50.ToString ();
	}

	public void UpdateSize ()									//When showing a video prompt then the message are swapped so that the mesh is a suitable size to fit the text
	{
		// The mesh is never narrower than 2 units, even for short text.
		float width = textRenderer.bounds.size.z + margin;
		if (width < 2)
			width = 2;
		mesh.localScale = new Vector3 (width, 1, 1);
	}

	void Update ()
	{

		if (fadeIn || fadeOut) {

			if (fadeIn) {
				// speedShow is the time to full size. 0.03 s means about one frame, and hiding
				// takes 0.1 s.
				size += Time.deltaTime * 1f / speedShow;
				if (size >= 1) 	{
					size = 1;
					fadeIn = false;
				}
			}

			if (fadeOut) {
				size -= Time.deltaTime * 1f / speedHide;
				if (size <= 0) {
					size = 0;
					fadeOut = false;
					// The ad starts only after the prompt has fully shrunk. InstaKill clears this
					// flag, so an instant hide never starts an ad.
					if (startAdWhenHidden) {
						startAdWhenHidden = false;
						videoAds.ShowAd ();
					}
				}
			}

			transform.localScale = Vector3.Lerp (Vector3.zero, Vector3.one, size);
		}
	}

	void ButtonPushed(int id)									//3D button pushed callback
	{
		// Presses count only when the prompt is fully shown and only once per Show, because Show
		// resets clicked.
		if (size == 1 && !clicked) {
			clicked = true;
			if (id == 0) {
				if (MyType == PromtType.Video)
					startAdWhenHidden = true;
				else if (MyType == PromtType.Explore) {
					unlockables.Explore ();
					pSystem.Emit (15);
				}
				Invoke (hideString, 0.15f);
			}
		}
	}

	void UpdateComplexText ()									//Only used for showing _ads for video_ prompt
	{
		if (languageManager.CurrentLanguage == SystemLanguage.Russian) {
			textMesh.text = PlayerPrefs.GetString (videoPrompt)
				.Replace (coinsTag, 10.ToString ())
			.Replace (russianTag, languageManager.RussianValue (true, 10));
		} else 
			textMesh.text = PlayerPrefs.GetString (videoPrompt)
				.Replace (coinsTag, 10.ToString ());
	}


	public void Show ()											//Shows prompt
	{
		// Show is ignored unless the prompt is fully hidden, including while it is still fading
		// out.
		if (size == 0) {
		if (MyType == PromtType.Video)
			UpdateComplexText ();
		aSource.Play ();
		fadeIn = true;
		fadeOut = false;
		clicked = false;
		Visible = true;
		}
	}

	public void Hide ()											//Hides Prompt
	{
		fadeIn = false;
		fadeOut = true;
		Visible = false;
	}

	public void InstaKill ()									//Hiding prompt instantly
	{
		fadeIn = false;
		fadeOut = false;
		size = 0;
		transform.localScale = Vector3.zero;
		startAdWhenHidden = false;
		Visible = false;
	}
}
