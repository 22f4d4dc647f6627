/*
 * On wake, widens the camera's field of view one degree at a time until ScreenToWorldHelper
 * reports a visible width of at least 7.7 units, then scales WaterPlane to suit its x position.
 */
using UnityEngine;

public class CameraSetup: MonoBehaviour{

	private const float targetWidth=7.7f;

	private Camera myCam;

	void Awake(){

		myCam=GetComponent<Camera>();
		Setup();

	}

	private void Setup(){

		//fov UI
		float tempWidth=ScreenToWorldHelper.Width(0);
		int fovChanges=0;

		while(tempWidth<targetWidth){
			
			fovChanges++;
			myCam.fieldOfView+=1;
			tempWidth=(ScreenToWorldHelper.Width(0));

		}

		if(fovChanges>0){
			Debug.Log("Changed FOV "+fovChanges+" times.");
		}

		//water scale
		GameObject.Find("WaterPlane").transform.localScale=ScreenToWorldHelper.Scale(GameObject.Find("WaterPlane").transform.position.x);

	}


}
