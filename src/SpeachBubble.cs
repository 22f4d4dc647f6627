using UnityEngine;

//3D message bubbles
public class SpeachBubble : MonoBehaviour 
{
	public Vector3 PositionOffset;				//General offset from mouth


	const float fadeInSpeed = 4f,				//Speed for transitions
				fadeOutSpeed = 8f,
				followSpeed = 3f,				//Speed for following the speaker through the world
				freedom = 2.75f,				//Outer borders of how far the arrow and bubble world position can reach
				bubbleMarginX = 2f,				//The adjustment to a bubbles size.x to fit the text as it changes (order of magnitude 2)
				bubbleMarginY = 1f;				//The adjustment to a bubbles size.y to fit the text as it changes (order of magnitude 1)
	const string hideString = "HideBubble",		//for hiding the bubble
				 showString = "ShowBubble";		
	CommunicationManager communicationManager;  //gets new text after this bubble has finished showing
	LanguageManager languageManager;
	Renderer textRenderer;
	Transform mouth, arrow;						//Where the source of the message should come from, Arrow is the arrow marking the source of the bubble
	TextMesh myText;
	Transform bubbleMesh, cam;					//The mesh under the text giving the bubble its background shape

	Vector3 startScale;							//for starting a fade in or out from the current size of the bubble
	float lerp = 0;
	bool fadeIn, fadeOut;

	void Awake ()
	{
		cam = Camera.main.transform;
		communicationManager = FindObjectOfType <CommunicationManager> ();
		languageManager = FindObjectOfType <LanguageManager> ();
		arrow = transform.FindChild ("bubbleArrow");
		myText = GetComponentInChildren <TextMesh> ();
		textRenderer = myText.GetComponent <Renderer> ();
		startScale = transform.localScale;
		bubbleMesh = transform.FindChild ("bubbleMesh");
	}

	Vector3 tBounds;							//The size of the text in the bubble
	void Update ()
	{
		UpdatePosition (false);


		if (fadeIn) {
			lerp += Time.deltaTime * fadeInSpeed;
			if (lerp >= 1) {
				lerp = 1;
				fadeIn = false;
			}
			transform.localScale = Vector3.Lerp(Vector3.zero, startScale, lerp);
		} else if (fadeOut) {
			lerp -= Time.deltaTime * fadeOutSpeed;
			if (lerp <= 0) {
				lerp = 0;
				fadeOut = false;
				// The manager is told before the bubble is destroyed, so the next message can be
				// started.
				communicationManager.InvokedCommunication();
				Destroy (gameObject);
			}
			transform.localScale = Vector3.Lerp(Vector3.zero, startScale, lerp);
		}
	}

	Vector3 arrowTarget;
	void UpdatePosition(bool insta)//used after initial position to follow speaker through the world
	{
		if (mouth) {
			Vector3 tempPos, menuMouth;
			// A speaker off the x 0 plane is projected along the camera ray onto that plane. For
			// example, camera x -10 and mouth x 10 give a factor of 0.5, which is the midpoint.
			if (mouth.position.x != 0) {						//Speaker outside the screen space
				menuMouth = mouth.position - cam.position; 
				float normalized = -cam.position.x / menuMouth.x;
				arrowTarget = cam.position + menuMouth * normalized;//Get where the pointer arrow is pointing is calculated seperately from the mouth position so that it can point outside the autmagic fitted inside the visible screen
				tempPos = new Vector3 (arrowTarget.x, 
				                       arrowTarget.y, 
				                       Mathf.Clamp (arrowTarget.z, -freedom, freedom)) + PositionOffset;
			} else {
				tempPos = new Vector3 (mouth.position.x, 			//speaking object inside camera frustrey
				                      mouth.position.y, 
				                      Mathf.Clamp (mouth.position.z, -freedom, freedom)) + PositionOffset;
				arrowTarget = mouth.position;
			} 
			if (insta) {
				transform.position = tempPos;
				arrow.rotation = Quaternion.LookRotation(arrowTarget - transform.position);
			} else {
				transform.position = Vector3.Lerp (transform.position, tempPos, Time.deltaTime * followSpeed);
				arrow.rotation = Quaternion.Lerp(arrow.rotation, Quaternion.LookRotation(arrowTarget - transform.position), Time.deltaTime * followSpeed);
			}
		}
	}

	public void Speak(string newText, float duration, Transform speaker)	//Set position, size, follow behaviour, font and text of this bubble and make visible. Stop showing text if a valid time parameter is sent
	{
		mouth = speaker;
		myText.font = languageManager.CurrentFont;
		textRenderer.material = languageManager.CurrentFont.material;
		myText.text = newText;
		languageManager.TextPush (myText);

		tBounds = textRenderer.bounds.size;
		// Scale starts at 0 so the fade-in grows the bubble from nothing.
		transform.localScale = Vector3.zero;
		// The background is the text bounds plus 1 unit on y and 2 units on z.
		bubbleMesh.localScale = tBounds + new Vector3(0, bubbleMarginY, bubbleMarginX); 
		float xpos = myText.transform.localPosition.x, 
		ypos = 0.5f * bubbleMesh.localScale.y + (myText.transform.localPosition.y - 0.5f),
		zpos = myText.transform.localPosition.z;
			myText.transform.localPosition = new Vector3(xpos, ypos,zpos);

		// A duration of 0 keeps the bubble up until HideBubble is called.
		if (duration != 0)
			Invoke(hideString, duration);
		UpdatePosition(true);
		fadeIn = true;
		fadeOut = false;
	}

	public void HideBubble()												//Starts fading this bubble out
	{
		// Cancels any pending timed hide so that it cannot fire a second time.
		CancelInvoke ();
		fadeOut = true;
		fadeIn = false;
	}	
}
