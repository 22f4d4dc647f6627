using UnityEngine;

public class OptionsPlatform : MonoBehaviour {

	bool ApplePlatform = false;
	public bool OnlyVisibility;
	public bool AppleContent = true;

	void Awake () {
		#if PLATFORM_IOS
		ApplePlatform = true;
		#endif

		if (ApplePlatform) {
			if (!AppleContent) {
				gameObject.SetActive(false);
			}
			else {
				 if (!OnlyVisibility) {
					transform.localPosition = Vector3.zero;
				}
			}
		}

		else { 
			if (AppleContent) {
				gameObject.SetActive(false);
			}

			else {

				if (!OnlyVisibility) {
					transform.localPosition = Vector3.zero;
				}
			}
		}
	}


}
