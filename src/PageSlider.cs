/*
 * Slides a strip of child pages sideways on horizontal touch swipes and keeps a row of indicator
 * buttons in step. PressedMe arms a swipe check that Update reads from the first touch. A swipe
 * sets a direction flag, and Update then animates the Pages child over several frames, changing
 * currentPage only when the slide ends. At either end a swipe plays a half-page bounce instead.
 */
using UnityEngine;

public class PageSlider : MonoBehaviour {

	const float lerpSpeed = 6f;
	const float swipeThreshold = 20f;


	Transform slideThis;
	ButtonFlash[] indicators;

	float screenWidth;
	public int currentPage;
	bool goRight;
	bool goLeft;
	bool bounce;
	float lerper;
	int pageCount;
	GameObject[] pages;
	AudioSource aSource;
	bool pressed;

	BoxCollider col;

	void Awake () {

		col = gameObject.GetComponent<BoxCollider> ();
		transform.position = new Vector3 (6f, transform.position.y, transform.position.z);
	}

	void Start () {
		// Page spacing: page n sits at -n*screenWidth on the local z axis of Pages.
		screenWidth = ScreenToWorldHelper.Width (6f);

		Vector3 colSize = new Vector3 (0.05f, ScreenToWorldHelper.Height (6f), screenWidth);
		col.size = colSize;

		aSource = gameObject.GetComponent<AudioSource> ();
		slideThis = transform.FindChild("Pages");
		indicators = transform.FindChild ("Indicators").GetComponentsInChildren<ButtonFlash> ();
		// The count comes from UIPage components, but objects are looked up by the names Page0,
		// Page1 and so on, so those names must match the count.
		pageCount = slideThis.GetComponentsInChildren<UIPage>().Length;
		pages = new GameObject[pageCount];
		for (int i = 0; i < pages.Length; i++) {
			pages[i] = transform.FindChild ("Pages/Page"+i.ToString ()).gameObject;
		}

		Reset ();

	}

	void Update () {

		if (pressed) {
			// A finger moving right by more than 20 units in one frame goes to the previous page.
			// Clearing pressed means one press gives at most one swipe.
			if (Input.GetTouch(0).deltaPosition.x > swipeThreshold){
				SwipeLeft();
				pressed = false;
			}
			else if (Input.GetTouch(0).deltaPosition.x < -swipeThreshold){
				SwipeRight();
				pressed = false;
			}
			if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled){
				pressed = false;
			}
		}

		if (goLeft) {
			lerper += Time.deltaTime * lerpSpeed;

			if (bounce) {
				// r runs from 1 to 0 and back to 1 as lerper goes from 0 to 1 (lerper 0.25 gives r
				// 0.5), so the strip moves half a page out and returns to the current page.
				float r = Mathf.Abs(1f+ lerper * -2f);
				slideThis.localPosition = Vector3.Lerp (Vector3.back*(currentPage-0.5f)*screenWidth, Vector3.back * (currentPage *screenWidth), r);
			}
			else { 
				// lerper grows by 6 per second, so a slide lasts about a sixth of a second.
				slideThis.localPosition = Vector3.Lerp (Vector3.back*(currentPage *screenWidth), Vector3.back * ((currentPage-1) *screenWidth), lerper);
			}

			if (lerper >= 1){
				goLeft = false;
				lerper = 0;

				if (!bounce)
					currentPage-=1;
				bounce = false;
			}


		}
		else if (goRight) {

			lerper += Time.deltaTime * lerpSpeed;

			if (bounce) {
				float r = Mathf.Abs(1f+ lerper * -2f);
				slideThis.localPosition = Vector3.Lerp (Vector3.back*(currentPage+0.5f)*screenWidth, Vector3.back * (currentPage *screenWidth), r);
			}
			else {

				slideThis.localPosition = Vector3.Lerp (Vector3.back*(currentPage *screenWidth), Vector3.back * ((currentPage +1) *screenWidth), lerper);
			}

			if (lerper >= 1){
				goRight = false;
				lerper = 0;

				if (!bounce) {
					// The page left behind is hidden; SwipeLeft shows the target page before a
					// left slide starts.
					pages[currentPage].SetActive (false);
					currentPage+=1;
				}
				bounce = false;
				
			}

		}
		
	}

	void SetIndicator (int _newIndex) {
		for (int i = 0; i < indicators.Length; i++) {
			if (indicators[i].ButtonId == _newIndex) {
				indicators[i].Select ();
			}
			else
			{ 
				indicators[i].Unselect ();
			}
		}
	}

	public void Reset () {
		SetIndicator (0);
		currentPage = 0;
		lerper = 0;
		goLeft = false;
		goRight = false;
		bounce = false;
		pages[0].SetActive (true);
		slideThis.localPosition = Vector3.zero;

	}


	void SwipeLeft () {
		if (currentPage > 0) {
			SetIndicator (currentPage-1);
			pages [currentPage-1].SetActive (true);
		}
		else {

			bounce = true;
		}

		goLeft = true;
		goRight = false;
		aSource.Play ();

	}
	void SwipeRight () {

		// The indicator changes when the swipe starts, while currentPage only advances when the
		// slide ends.
		if (currentPage < pageCount-1) {
			SetIndicator (currentPage+1);
		}
		else {
			bounce = true;
		}
		goRight = true;
		goLeft = false;
		aSource.Play ();
	}

	void PressedMe () {
		pressed = true;
	}
	
}
