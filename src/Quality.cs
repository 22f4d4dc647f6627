/*
 * Collects the objects tagged HighEndArt at Awake; ToggleHighEndArt shows or hides all of them.
 */
using UnityEngine;

public class Quality : MonoBehaviour
{
    const string highEndString = "HighEndArt";

    GameObject[] highEnd;

    void Awake()        
    {
        // Finds only objects active at this point; any spawned later are not included.
        highEnd = GameObject.FindGameObjectsWithTag(highEndString);
    }
	
    void ToggleHighEndArt(bool active)        
    {
        for (int i = 0; i < highEnd.Length; i++)
        {
            highEnd[i].SetActive(active);
        }
    }
}
