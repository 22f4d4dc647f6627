using UnityEngine;

/// <summary>
/// Blows a location's clouds across the sky along z at WindSpeed, hides them underwater and fades
/// them out while the camera travels up to a menu.
/// </summary>
public class Weather : MonoBehaviour
{
    public float WindSpeed = 1f;
    /// <summary>
    /// Clouds travel from z -Range to +Range, keeping their own x and y.
    /// </summary>
    public float Range = 30f;
    public Material CloudMaterial;
    public float FadeSpeed = 1f;

    Cloud[] clouds;
    Material fadeMaterial;
    bool showing = true;
    float opacity = 1f;
    float targetOpacity = 1f;

    void Awake()
    {
        clouds = GetComponentsInChildren<Cloud>();
    }

    void Start()
    {
        // One shared copy, so a single colour change fades every cloud.
        fadeMaterial = new Material(CloudMaterial);
        for (int i = 0; i < clouds.Length; i++)
            clouds[i].SetMaterial(fadeMaterial);
        ResetPositions();
    }

    void Update()
    {
        if (showing)
        {
            for (int i = 0; i < clouds.Length; i++)
                clouds[i].Move();
        }
        if (opacity != targetOpacity)
        {
            opacity = Mathf.MoveTowards(opacity, targetOpacity, Time.deltaTime * FadeSpeed);
            Color c = fadeMaterial.color;
            fadeMaterial.color = new Color(c.r, c.g, c.b, opacity);
        }
    }

    /// <summary>
    /// Every cloud starts again somewhere along its path.
    /// </summary>
    public void ResetPositions()
    {
        for (int i = 0; i < clouds.Length; i++)
        {
            Vector3 pos = clouds[i].transform.position;
            clouds[i].Reset(new Vector3(pos.x, pos.y, -Range), new Vector3(pos.x, pos.y, Range), Random.value);
            clouds[i].Move();
            if (showing)
                clouds[i].RandomShow();
            else
                clouds[i].Hide();
        }
    }

    public void HideClouds()
    {
        showing = false;
        for (int i = 0; i < clouds.Length; i++)
            clouds[i].Hide();
    }

    public void ShowClouds()
    {
        showing = true;
        for (int i = 0; i < clouds.Length; i++)
            clouds[i].RandomShow();
    }

    public void FadeIn()
    {
        targetOpacity = 1f;
    }

    public void FadeOut()
    {
        targetOpacity = 0f;
    }
}
