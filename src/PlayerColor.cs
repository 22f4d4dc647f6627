/*
 * Sets the global shader colors _PlayerColor and _MaskColor from the two arrays by index; a
 * negative index leaves that color as it was. Awake caches the property ids used here.
 */
using UnityEngine;

public class PlayerColor : MonoBehaviour {

	public Color[] PlayerColors;
	public Color[] MaskColors;

	int playerColorHash;
	int maskColorHash;

	void Awake () {
		playerColorHash = Shader.PropertyToID ("_PlayerColor");
		maskColorHash = Shader.PropertyToID ("_MaskColor");
	}

	public void SetPlayerColor (int bodyColor, int maskColor) {
		if (bodyColor > -1) { 
			Shader.SetGlobalColor(playerColorHash, PlayerColors[bodyColor]);
		}
		if (maskColor > -1) { 
			Shader.SetGlobalColor(maskColorHash, MaskColors[maskColor]);
		}
	}

}
