/*
 * At start, either destroys its object or just hides its renderer.
 */
using UnityEngine;

public class EditorArt : MonoBehaviour {

    public bool DestroyAtStart = false;
    void Start() {
        if (DestroyAtStart) {
            Destroy(this.gameObject);
        }
        else {
            GetComponent<Renderer>().enabled = false;
        }
    }
}
