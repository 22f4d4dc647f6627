/*
 * Tints all materials of this object's renderer with one colour from the shared PlayerColor
 * palette, choosing the body or mask list by Type, once in Awake.
 */
using UnityEngine;

public class AssignColors : MonoBehaviour {

	public enum ColorType {Body, Mask};
	public ColorType Type;
	
	private int colorID;
	public int ColorIndex;

	public bool MaskedLight = true;

	private Renderer rend;
	private PlayerColor playerColor;
	private int maskedID;
	private ShopItem shopItem;
	private FallToSurface fallToSurface;

	void Awake () {
		colorID = Shader.PropertyToID ("_Color");
		maskedID = Shader.PropertyToID ("_Masked");
		rend = GetComponent<Renderer>();
		playerColor = FindObjectOfType<PlayerColor>();
		PickColors(ColorIndex);
	}
	
	public void PickColors(int index) {
		// The palette entry is indexed by ColorIndex, and every material gets the same colour.
		for (int iter = 0; iter < rend.materials.Length; iter++) {
			if (Type == ColorType.Body) {
				rend.materials[iter].SetColor (colorID, playerColor.PlayerColors[ColorIndex]);
			} else if (Type == ColorType.Mask) {
				rend.materials[iter].SetColor (colorID, playerColor.MaskColors[ColorIndex]);
			}
		}

		// For body pieces with MaskedLight off, only the first material's _Masked is set to 0.
		if (!MaskedLight && Type == ColorType.Body) {
			rend.materials [0].SetInt (maskedID, 0);
		}
	}
}
