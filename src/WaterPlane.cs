using UnityEngine;

/// <summary>
/// A location's underwater backdrop. Location enables it while diving, when it follows the camera
/// down, and disables it at the surface.
/// </summary>
public class WaterPlane : MonoBehaviour
{
    Transform cam;

    void Awake()
    {
        cam = Camera.main.transform;
    }

    void Update()
    {
        transform.position = new Vector3(transform.position.x, cam.position.y, transform.position.z);
    }

    /// <summary>
    /// Fills the view at the plane's depth, level with the camera.
    /// </summary>
    public void Selected()
    {
        transform.localScale = ScreenToWorldHelper.Scale(transform.position.x);
        transform.position = new Vector3(transform.position.x, cam.position.y, transform.position.z);
    }
}
