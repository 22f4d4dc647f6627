/*
 * Places the page position page-widths along local z, taking the width from
 * ScreenToWorldHelper.Width(6).
 */
using UnityEngine;
using ExtensionMethods;

public class UIPage : MonoBehaviour {

    public int position;

    #region Unity Functions
    void Awake () {
        float width = ScreenToWorldHelper.Width(6);
        transform.localPosition = new Vector3(0, 0, position * width);
    }
    #endregion
}
