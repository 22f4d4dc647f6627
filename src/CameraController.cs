/*
 * Moves the camera rig in two modes. During play, it eases the rig vertically to follow the
 * player. Outside play, GotoMenu starts a timed travel of the main camera toward a menu position,
 * and LateUpdate advances that travel each frame. While travelling, LateUpdate slides the current
 * menu, fades the surface volume and triggers dive or resurface effects as the camera crosses the
 * water surface. NewPlayerCharacter must supply a player before gameplay starts, because
 * LateUpdate reads the player's transform whenever the game is on or ready to play.
 */
using UnityEngine;

public class CameraController: MonoBehaviour{

	public Transform CurrentMenu;

	public AudioClip ElevatorSkyClip;

	private PlayerFish player;
	private Transform playerTransform;

	public float PlayerHeight=3;

	private Vector3 startPos;
	private CameraSurfaceEffect camSurfEffect;
	private Gameplay gameplay;

	private float velocity;
	private float smoothTime=0.1f;

	private AudioSource aSource;

	private Transform cam;

	private Vector3 localCamTarget;
	private Vector3 localCamStart;

	private bool menuTravel;
	private float travelLerper;
	private float travelSpeed;

	private CommunicationManager communicationManager;
	private IconMenu iconMenu;

	private bool camSubmerged;

	private bool goingUp;

	private ShopSlider myShop;

	private float newY;

	//menu consts
	private const float maxSurfaceVolume=1;
	private const float minSurfaceVolume=0.2f;
	private const float tiltAmount=1.5f;
	private const float topMenuHeight=450;
	private const float bottomMenuHeight=-50;
	private const float distanceToMenus=20;

	private Vector3 startTopMenuPos;
	private Vector3 endTopMenuPos;
	private Vector3 startBottomMenuPos;
	private Vector3 endBottomMenuPos;


	void Awake(){

		//references
		camSurfEffect=FindObjectOfType<CameraSurfaceEffect>();
		iconMenu=FindObjectOfType<IconMenu>();
		aSource=GetComponent<AudioSource>();
		communicationManager=FindObjectOfType<CommunicationManager>();
		gameplay=FindObjectOfType<Gameplay>();

		cam=Camera.main.transform;

		// The travel ends after the clip length minus 0.25 seconds; for example, a 2.25 s clip
		// gives 0.5 per second, so the travel takes 2 s.
		travelSpeed=1/(aSource.clip.length-0.25f); //matches with elevator travel

	}


	void Start(){
		startPos=transform.position;

		//these are for animating menu icons only
		startTopMenuPos=new Vector3(0,distanceToMenus,0);
		endTopMenuPos=new Vector3(0,topMenuHeight,0);

		startBottomMenuPos=new Vector3(0,-distanceToMenus,0);
		endBottomMenuPos=new Vector3(0,bottomMenuHeight,0);

	}

	/// <summary>
	/// Goto the specified newMenu, animates to get there.
	/// </summary>
	/// <param name="newMenu">New menu.</param>
	/// <param name="start">If set to <c>true</c> start game/ show communication.</param>
	/// <param name="up">If set to <c>true</c> go up.</param>
	/// <param name="slider">Slider to enable after all done or NULL.</param>
	public void GotoMenu(Transform newMenu, bool start, bool up, ShopSlider slider){

		if(newMenu!=null){

			CurrentMenu=newMenu;

		}

		// A call made during a travel only replaces CurrentMenu; the other arguments are ignored
		// until the travel ends.
		if(!menuTravel){

			myShop=slider;

			goingUp=up;

			if(start){
				
				// A zero target returns the camera to the rig origin, the main menu view, and
				// later code treats Vector3.zero as the marker for that case.
				localCamTarget=Vector3.zero;

				if(!up){
					gameplay.CurrentLocation.CloudFade(true);
					aSource.PlayOneShot(ElevatorSkyClip);
				}else{
					aSource.Play();

				}
			}else{

				if(up){
					localCamTarget=endTopMenuPos;
					aSource.PlayOneShot(ElevatorSkyClip);
				}else{
					aSource.Play();
					localCamTarget=endBottomMenuPos;
				}
				
			}

			menuTravel=true;
			// The start is taken from wherever the camera is now, so a new travel begins where the
			// last one stopped.
			localCamStart=cam.localPosition;
			travelLerper=0;

			communicationManager.Disable();

			// Any nonzero target means an options menu is being opened.
			if(localCamTarget!=Vector3.zero){
				gameplay.OptionsMenu=true;
			}

		}


	}


	public void ResurfaceEffect(){

		camSurfEffect.Resurface();

	}

	public void DiveEffect(){

		camSurfEffect.Dive();

	}

	void LateUpdate () {

		if(gameplay.GameOn){ //do not follow the player if in main menu

			//camera movement
			newY = Mathf.SmoothDamp(transform.position.y, playerTransform.position.y-PlayerHeight, ref velocity, smoothTime);
			transform.position = new Vector3(transform.position.x, newY, transform.position.z);

		}else if(menuTravel){

			//the menu cam travel function
			travelLerper+=Time.smoothDeltaTime*travelSpeed;
			// Lerp clamps travelLerper above 1, so the last frame lands exactly on the target.
			cam.localPosition=Vector3.Lerp(localCamStart, localCamTarget, travelLerper);

			if(goingUp){

				// Going up to zero means leaving the bottom menu, so the menu slides from -50 back
				// to -20.
				if(localCamTarget==Vector3.zero){
					CurrentMenu.localPosition=Vector3.Lerp(endBottomMenuPos,startBottomMenuPos, travelLerper);

				}else if(localCamTarget==endTopMenuPos){

					CurrentMenu.localPosition=Vector3.Lerp(startTopMenuPos,endTopMenuPos, travelLerper);
					gameplay.CurrentLocation.SetVolume(Mathf.Lerp(maxSurfaceVolume,minSurfaceVolume,travelLerper));

				}

				//first things first before anything else// animate the camera splash effects for diving
				if(camSubmerged){

					if(cam.position.y>gameplay.SurfaceHeight){

						gameplay.ToggleDiveArt(false);
						camSubmerged=false;
						ResurfaceEffect();

					}
				}

			}else if(!goingUp){

				if(localCamTarget==Vector3.zero){
					CurrentMenu.localPosition=Vector3.Lerp(endTopMenuPos,startTopMenuPos, travelLerper);
					gameplay.CurrentLocation.SetVolume(Mathf.Lerp(minSurfaceVolume,maxSurfaceVolume,travelLerper));

				}else if(localCamTarget==endBottomMenuPos ){
					CurrentMenu.localPosition=Vector3.Lerp(startBottomMenuPos,endBottomMenuPos, travelLerper);
				}

				//first things first before anything else// animate the camera splash effects for diving
				if(!camSubmerged){ 

					if(cam.position.y<gameplay.SurfaceHeight){

						gameplay.ToggleDiveArt(true);
						camSubmerged=true;

						this.DiveEffect();

					}
				}
			}



			// On completion, returning to zero restores the main menu and its icons, while other
			// targets open the given shop slider, if there is one.
			if(travelLerper>=1){

				menuTravel=false;

				if(localCamTarget==Vector3.zero){
					communicationManager.BackToMenu();
					gameplay.OptionsMenu=false;
					iconMenu.ShowIcons();

				}else if(myShop!=null){

					myShop.EnableShop();

				}
				
			}

		}

		if(gameplay.ReadyToPlay || gameplay.GameOn){
			
			// Yaw is proportional to the player's z; for example, z = 2 gives 3 degrees.
			transform.localEulerAngles=Vector3.up*playerTransform.position.z*tiltAmount; //tilting cam to account for player movement

		}


	}

	/// <summary>
	/// Only the rig position, rotation and progress are reset; an active menuTravel and the
	/// camera's local offset stay as they are.
	/// </summary>
	public void Reset(){

		transform.position=startPos;
		transform.localEulerAngles=Vector3.zero;

		travelLerper=0;

	}

	public void NewPlayerCharacter(PlayerFish newPlayer){

		player=newPlayer;
		playerTransform=player.transform;

	}

}
