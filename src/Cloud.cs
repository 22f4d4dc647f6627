/*
 * Moves a cloud along a straight path from a start to an end point, driven by Move calls. Progress
 * per second is WindSpeed divided by the path length, so the cloud travels at WindSpeed units per
 * second. On arrival, Jump returns it to the start with a new shape and visibility. Reset sets the
 * path and the starting progress.
 */
using UnityEngine;

public class Cloud: MonoBehaviour{

	private Vector3 startPos;
	private Vector3 endPos;
	public float travelLerp;

	private Vector3 startScale;

	private Weather weather;

	private  float spin;

	private const float visibilityChance=0.8f;
	private float distance;

	private float width;

	private Renderer rend;

	void Awake(){

		weather=FindObjectOfType<Weather>();

		startScale=transform.localScale;

		rend=GetComponent<Renderer>();
	}

	public void SetMaterial(Material mat){

		rend.material=mat;

	}

	public void Move(){

		// The position is set before progress advances, so the frame that reaches 1 still shows
		// the earlier point.
		transform.position=Vector3.Lerp(startPos, endPos, travelLerp);

		// For example, a distance of 100 and WindSpeed 5 give 0.05 per second, so a crossing takes
		// 20 s.
		travelLerp+=Time.deltaTime/distance*weather.WindSpeed;

		transform.Rotate(Vector3.up*spin*Time.deltaTime);

		if(travelLerp>=1){
			Jump();
		}

	}

	public void Jump(){

		transform.position=startPos;

		RandomizeShape();

		RandomShow();

		travelLerp=0;

	}

	public void Hide(){

		rend.enabled=false;
	}

	public void RandomShow(){

		float visibility=Random.value;

		// Each jump shows the cloud with a chance of 0.8.
		if(visibility<visibilityChance){

			rend.enabled=true;
		}else{
			rend.enabled=false;
		}

	}

	private void RandomizeShape(){

		// Spin lies between minus and plus WindSpeed degrees per second.
		spin=(Random.value-0.5f)*2*weather.WindSpeed;

		Vector3 newLocalAngles=new Vector3(0,Random.Range(0,360),0);
		// Rotate adds to the current heading, giving a random yaw.
		transform.Rotate(newLocalAngles);


		// Scale is taken from startScale each time, so repeated jumps do not compound.
		Vector3 newScale=new Vector3(Random.Range(0.75f,1.5f)*startScale.x,Random.Range(0.7f,1.2f)*startScale.y,Random.Range(0.75f,1.5f)*startScale.z);
		transform.localScale=newScale;


	}

	public void Reset(Vector3 start, Vector3 end, float startTravel){

		startPos=start;
		endPos=end;

		distance=Vector3.Distance(start,end);

		travelLerp=startTravel;

		RandomizeShape();

	}


}
