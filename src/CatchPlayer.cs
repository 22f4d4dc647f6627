/*
 * Catches the player when they touch a snakefish or jellyfish part. On contact, the catch target
 * snaps to the player and is handed to the player. Update then eases it back to its rest local
 * position, and for jellyfish it first pushes along the player's forward for a fading time. When
 * MoveTo is set, moveThis is pulled toward the target.
 */
using UnityEngine;

public class CatchPlayer: MonoBehaviour{

	private const string playerString="Player";

	private PlayerFish player;

	private Transform catchTarget;

	private Transform moveThis;

	public int RetractSpeed=30;
	private Vector3 startPos;

	private bool animateCatch;

	private Snakefish snake;
	private Jellyfish jelly;

	public bool MoveTo;

	public float MoveToSpeed=10f;

	public Vector3 MoveOffset;

	private float moveToLerp;

	private float desperateEnergy;


	void Awake(){

		// The parent must have a child named CatchTarget, and the grandparent must carry Snakefish
		// or Jellyfish.
		catchTarget=transform.parent.FindChild("CatchTarget");
		startPos=catchTarget.localPosition;

		snake=transform.parent.parent.GetComponent<Snakefish>();
		jelly=transform.parent.parent.GetComponent<Jellyfish>();

		if(jelly){
			moveThis=transform.parent.FindChild("tailMid");
		}else{
			moveThis=transform;
		}

	}

	void Update(){

		if(animateCatch){

			if(desperateEnergy>0){
				
				desperateEnergy-=Time.deltaTime;
				// desperateEnergy starts at 1.3 and drops by deltaTime, so the push lasts 1.3 s
				// and its speed falls linearly from 13 units per second to 0.
				catchTarget.Translate(player.transform.forward*Time.deltaTime*10*desperateEnergy, Space.World);//jellyfishs use this to struggle a bit

			}

			// The factor is deltaTime times RetractSpeed; at 60 fps and 30, that is 0.5, closing
			// half the gap each frame.
			catchTarget.localPosition=Vector3.Lerp(catchTarget.localPosition,startPos,Time.deltaTime*RetractSpeed);

			if(MoveTo){

				moveToLerp+=Time.deltaTime*MoveToSpeed;
				// moveToLerp keeps growing; at speed 10 it reaches 1 after 0.1 s, after which
				// moveThis sits on the target plus MoveOffset.
				moveThis.position=Vector3.Lerp(moveThis.position,catchTarget.position+MoveOffset,moveToLerp);

			}

		}
	}

	void LateUpdate(){
		
	}

	public void Reset(){

		animateCatch=false;

	}

	private void Catch(){

		player.GotCought(catchTarget);
		catchTarget.position=player.transform.position;
		animateCatch=true;

	}


	void OnTriggerEnter(Collider col){

		// A player who is already caught or invincible is ignored, so one contact cannot catch
		// twice.
		if(col.CompareTag(playerString) && !player.Cought && !player.Invincible){

			if(snake){
				
				snake.GotPlayer();
				Catch();

			}else if(jelly){

                jelly.GotPlayer();
                Catch();
                desperateEnergy = 1.3f;
                moveToLerp = 0;

			}

		}
	}

	public void NewPlayerCharacter(PlayerFish newPlayer){

		player=newPlayer;

	}



}
