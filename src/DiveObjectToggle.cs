/*
 * Only holds the PreDiveObject flag and contains no logic.
 */
using UnityEngine;

public class DiveObjectToggle : MonoBehaviour {
    public bool PreDiveObject;
}
