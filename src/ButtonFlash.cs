/*
 * Menu button behaviour. PressedMe plays the flash animation or performs a selection, plays the
 * click sound, and has Gameplay run ButtonDown. After 0.07 s it sends ButtonPushed with ButtonId
 * to the receiver chosen in Awake. Select-type buttons under the same parent act as a radio group.
 * MyState drives what Gray, FadeIn and FadeOut show: the collider, the renderer, text and arrow
 * children. Alert flashes the button three times after a delay.
 */
using UnityEngine;
using System.Collections;

public class ButtonFlash : MonoBehaviour {

	private Gameplay gameplay;
	private ButtonFlash[] possibleSelections;

	private Animator anim;
	private int flash = Animator.StringToHash("flash");

	private AudioSource aSource;
	private const string buttonPushed = "ButtonPushed";
	private const string selectionFinished = "SelectionAnimFinished";

	private Collider col;
	private Renderer rend;
	/// <summary>
	/// Shader property _Checked: 1 while selected, 0 otherwise.
	/// </summary>
	private int checkedHash;
	private ScreenFader fader;

	private Renderer text;
	private Renderer grayText;
	private GameObject arrow;
	private GameObject grayArrow;

	public Reciever MyReciever;
	private Transform reciever;
	public Transform OtherReciever;
	public int ButtonId;
	
	private bool imPressed = false;
	
	public enum State {None, Selected, Gray, Hidden, Shown};
	public State MyState = State.Shown;
	public enum ButtonType {Flash, Select, None};
	public ButtonType MyType;
	public AudioClip ClickSound;
	public AudioClip AlertClip;
	public Color ButtonColor = Color.white;
	public Color GrayedColor = new Color (1, 1, 1, 0.5f);
	
	public enum Reciever {Self, Parent, Other, None}
	
	void Awake () {
		gameplay = FindObjectOfType<Gameplay>();
		checkedHash = Shader.PropertyToID ("_Checked");
		Transform child = transform.FindChild("Text");

		if (child) {
			text = child.GetComponent<Renderer>();
		} 

		child = transform.FindChild ("TextGray");

		if (child) {
			grayText = child.GetComponent<Renderer>();
		}

		child = transform.FindChild ("arrow");

		if (child) {
			arrow = child.gameObject;
		}

		child = transform.FindChild ("arrowGray");

		if (child) {
			grayArrow = child.gameObject;
		}

		child = null;

		col = GetComponent<Collider>();
		// Includes this button itself, which Select skips when clearing the others.
		possibleSelections = transform.parent.GetComponentsInChildren<ButtonFlash>();
		anim = GetComponent<Animator>();
		aSource = GetComponent<AudioSource>();
		rend = GetComponent<Renderer>();
		
		// Reciever.None leaves reciever unset; both SendMessage calls check MyReciever first.
		if (MyReciever == Reciever.Self) {
			reciever = transform;
		} else if (MyReciever == Reciever.Parent) {
			reciever = transform.parent;
		} else if(MyReciever == Reciever.Other) {
			if (OtherReciever) {
				reciever = OtherReciever;
			} else {
				Debug.Log ("Warning: " + gameObject.name + " button has no other reciever");
			}
		}

		fader = FindObjectOfType<ScreenFader>();
		// MyState starts as Shown, so this only changes anything when another state was set on the
		// component.
		FadeIn();
	}

	#region Toggles
	public void Unselect () {
		// Only a selected Select-type button returns to Shown with _Checked at 0.
		if (MyType == ButtonType.Select && MyState == State.Selected) {
			MyState = State.Shown;
			rend.material.SetFloat (checkedHash, 0);
		}
	}
	
	public void Select () {
		// Only from Shown, so gray, hidden or already selected buttons ignore it. The message is
		// sent here, which is why PressedMe does not send it for Select buttons.
		if (MyType == ButtonType.Select && MyState == State.Shown) {
			MyState = State.Selected;
			rend.material.SetFloat (checkedHash, 1);
			if (MyReciever != Reciever.None) {
				reciever.SendMessage (buttonPushed, ButtonId);
			}
			for (int iter = 0; iter < possibleSelections.Length; iter++) {
				if (possibleSelections[iter] != this) {
					possibleSelections[iter].Unselect ();
				}
			}
		}
	}
	
	public void StartSelected () {
		// Marks the button selected without sending the message or clearing the other buttons.
		MyState = State.Selected;
		rend.material.SetFloat (checkedHash, 1);
	}

	public void Gray () {
		if (MyState != State.Gray) {
			if (col) {
				col.enabled = false;
			}
			
			if (rend) {
				rend.enabled = true;
				rend.material.color = GrayedColor;
			}

			// Text is swapped for the gray text only when a TextGray child exists.
			if (grayText) {
				grayText.enabled = true;
				text.enabled = false;
			}

			if (grayArrow) {
				grayArrow.SetActive (true);
			}

			if (arrow) {
				arrow.SetActive (false);
			}

			MyState = State.Gray;
			Debug.Log ("Setting " + name + " to gray");
		}
	}
	
	public void FadeIn () {
		if (MyState != State.Shown) {
			if (col) {
				col.enabled = true;
			}
			
			if (rend) {
				rend.enabled = true;
				rend.material.color = ButtonColor;
			}

			if (grayText) {
				grayText.enabled = false;
			}

			if (text) {
				text.enabled = true;
			}

			if (grayArrow) {
				grayArrow.SetActive (false);
			}
			
			if (arrow) {
				arrow.SetActive (true);
			}
			MyState = State.Shown;
		}
	}
	
	public void FadeOut () {
		if (MyState != State.Hidden) {
			if (col) {
				col.enabled = false;
			}
			
			if (rend) {
				rend.enabled = false;
			}

			if (grayText) {
				grayText.enabled = false;
			}
			
			if (text) {
				text.enabled = false;
			}

			if (grayArrow) {
				grayArrow.SetActive (false);
			}
			
			if (arrow) {
				arrow.SetActive (false);
			}
			MyState = State.Hidden;
		}
	}
	#endregion
	
	public IEnumerator Alert () {
		// Flashes at 5 s, 5.4 s and 5.8 s, and each flash checks Gameplay on its own.
		yield return new WaitForSeconds (5.0f);
		AlertFlash ();
		yield return new WaitForSeconds (0.4f);
		AlertFlash ();
		yield return new WaitForSeconds (0.4f);
		AlertFlash ();
	}
	
	private void AlertFlash () {
		// Flashes only while Gameplay is ready to play and its options menu is closed.
		if (gameplay.ReadyToPlay && !gameplay.OptionsMenu) {
			anim.SetTrigger (flash);
			aSource.PlayOneShot (AlertClip);
		}
	}
	
	public IEnumerator PressedMe () {
		// Ignored while the fader is enabled; imPressed blocks further presses during the 0.07 s
		// wait.
		if (MyType != ButtonType.None && !fader.enabled && !imPressed) {
			imPressed = true;
			if (anim && MyType == ButtonType.Flash) {
				anim.SetTrigger (flash);
			} else if (MyType == ButtonType.Select) {
				Select ();
			} 
			
			if (ClickSound && aSource) {
				aSource.PlayOneShot (ClickSound);
			}

			// Gameplay runs ButtonDown over the same 0.07 s this coroutine waits.
			gameplay.StartCoroutine (gameplay.ButtonDown (this, 0.07f)); 
			yield return new WaitForSeconds (0.07f);
			
			// Select buttons already sent their message in Select.
			if (MyReciever != Reciever.None && MyType != ButtonType.Select) {
				reciever.SendMessage(buttonPushed, ButtonId);
			} 
			
			imPressed = false;
		}
	}
}
