using UnityEngine;
using System.Collections;
using VoxelBusters.NativePlugins;

public class ButtonMenu : MonoBehaviour
{
	private const float lerpSpeed = 6f;
	private const string facebookWebLink = "http://www.facebook.com/1000000000000000";		// Automatically tries to redirect to Facebook App
	private const string facebookAppLink = "fb://profile/1000000000000000";					// First try to open app link, then web link if app is not existing
	private const string twitterWebLink = "http://twitter.com/examplestudio";					// Basically the same thing as above except with twitter
	private const string twitterAppLink = "twitter:///user?screen_name=examplestudio";
	private const string youTubeWebLink = "http://youtube.com/c/examplestudio";
	private const string youTubeAppLink = "youtube://www.youtube.com/c/examplestudio";
	private const string homeWebLink = "http://www.examplestudio.example";
	private const string soundLicenseWebLink = "http://creativecommons.org/licenses/by/3.0/";		// Universal Attribution to the composer
	
	public GameObject[] SubMenus;
	public ButtonFlash[] RestoreFades;
	private float screenWidth;
	[HideInInspector]public bool goToSubMenu, goToMenu;
	private Vector3 subPos;
	private float lerper = 0;
	private AudioSource aSource;
	private bool leftApp;
	
	private CameraController camController;
	private Friends friends;
	private PaymentManager paymentManager;
	
	void Awake()
	{
		friends = FindObjectOfType<Friends>();			// Required to restart Facebook connection on restore
		camController = FindObjectOfType<CameraController>();
		aSource = GetComponent<AudioSource>();
		paymentManager = FindObjectOfType<PaymentManager>();
	}
	
	// Use this for initialization
	void Start( ) {
		screenWidth = ScreenToWorldHelper.Width( 6f );
		// The submenu sits one screen width away along the local back axis.
		subPos = Vector3.back * screenWidth;
	}
	
	// Update is called once per frame
	void Update( ) {
		if( goToSubMenu ) {
			// lerper runs from 0 (main menu) to 1 (submenu); at speed 6 a full slide takes about
			// 1/6 of a second.
			lerper += Time.deltaTime * lerpSpeed;
			transform.localPosition = Vector3.Lerp( Vector3.zero, subPos, lerper );
			
			// Slow down
			if( lerper >= 1 ) {
				// Clamped so the reverse slide starts exactly from 1 and takes the same time.
				lerper = 1;
				goToSubMenu = false;
			}
		} else if( goToMenu ){
			lerper -= Time.deltaTime * lerpSpeed;
			transform.localPosition = Vector3.Lerp( Vector3.zero, subPos, lerper );
			
			// Slow down
			if( lerper <= 0 ) {
				lerper = 0;
				goToMenu = false;
			}
		}
	}
	
	private void MainMenu()
	{
		goToSubMenu = false;
		goToMenu = true;
		aSource.Play();
	}
	
	private void SubMenu()
	{
		goToSubMenu = true;
		goToMenu = false;
		aSource.Play();
	}
	
	private void RestoreStart()
	{
		for(int i=0;i<RestoreFades.Length;i++)
		{
			RestoreFades[i].Gray();
		}
		
		try
		{
			paymentManager.RestorePurchases();
		}
		catch( System.SystemException ex )
		{
			Debug.Log(ex.Message);
			// Undoes the graying from RestoreStart so the buttons are usable again after a
			// failure.
			RestoreStop( );
			NPBinding.UI.ShowAlertDialogWithSingleButton( "Restore failed", "Check internet connection", "OK" , _buttonPressed => {
                Debug.Log( "Alert dialog closed" );
                Debug.Log( "ButtonPressed=" + _buttonPressed );
			});
		}
	}
	
	public void RestoreStop()
	{
		for(int i=0;i<RestoreFades.Length;i++)
		{
			RestoreFades[i].FadeIn();
		}
		
		// To reflect changes in facebook connection
		friends.Restart();
	}
	
	private void ButtonPushed( int id ) {
		if( id == 4 ) { // Restore
			RestoreStart();
		} else if( id == 10 ) { // Facebook
			StartCoroutine( OpenAppLink( facebookWebLink, facebookAppLink ) );
		} else if( id == 11 ) { // Twitter
			Application.OpenURL( twitterWebLink );
		} else if( id == 12 ) { // Youtube
			Application.OpenURL( youTubeWebLink );
		} else if( id == 13 ) { // Home
			Application.OpenURL( homeWebLink );
		} else if( id == 14 ) { // Sound License
			Application.OpenURL( soundLicenseWebLink );
		} else if( id == -1 ) { // Back
			
			// If currently in a submenu,
			if( lerper > 0 ) {
				MainMenu();
				aSource.Play();
			}
			// Otherwise, back to menu
			else {
				camController.GotoMenu( null, true, false, null );
			}
		} else if( id == 2 ) { // Program id
			Application.OpenURL("market://search?q=pub:Example Studio");	// Simple way to open app publishers other apps
		} else {
			// Any id not handled above is a submenu index; only SubMenus[id] is activated and null
			// entries are skipped. An id outside the array hides every submenu but still slides.
			for( int i = 0; i < SubMenus.Length; i++ ) {
				if( i == id ) {
					if( SubMenus[i] )
						SubMenus[i].SetActive( true );
				} else {
					if( SubMenus[i] )
						SubMenus[i].SetActive( false );
				}
			}
			SubMenu();
		}
	}
	
	private IEnumerator OpenAppLink( string webLink, string appLink ) {
		// Open the app and wait a bit for that app
		leftApp = false;
		// Opens the native app link first; if the app takes over, the game is paused and
		// OnApplicationPause sets leftApp before the one-second wait ends.
		Application.OpenURL( appLink );
		yield return new WaitForSeconds(1);
		if( leftApp ) {
			leftApp = false;
		}
		// Or open webpage
		else {
			// Reached only when no pause happened within a second, which is taken to mean the app
			// link did not open.
			Application.OpenURL( webLink );
		}
	}
	
	/// <summary>
	/// Unity calls this on pause and on resume; either call sets the flag.
	/// </summary>
	private void OnApplicationPause()
	{
		leftApp = true;
	}
}
