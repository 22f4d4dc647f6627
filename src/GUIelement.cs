using UnityEngine;

/// <summary>
/// A HUD or menu element that fades in and out: its renderers show while it is in, its colliders
/// take touches only while it is in, and SetText writes the TextMesh on its object.
/// </summary>
public class GUIelement : MonoBehaviour
{
    public float FadeSpeed = 4f;

    Renderer[] renderers;
    Collider[] colliders;
    TextMesh textMesh;
    float alpha;
    float targetAlpha;

    void Awake()
    {
        renderers = GetComponentsInChildren<Renderer>();
        colliders = GetComponentsInChildren<Collider>();
        textMesh = GetComponent<TextMesh>();
        // Starts as the scene shows it.
        if (renderers.Length > 0 && renderers[0].enabled)
            alpha = targetAlpha = 1;
    }

    void Update()
    {
        if (alpha == targetAlpha)
            return;
        alpha = Mathf.MoveTowards(alpha, targetAlpha, Time.deltaTime * FadeSpeed);
        SetAlpha();
        if (alpha == 0)
            ShowRenderers(false);
    }

    void SetAlpha()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            Color c = renderers[i].material.color;
            renderers[i].material.color = new Color(c.r, c.g, c.b, alpha);
        }
    }

    void ShowRenderers(bool show)
    {
        for (int i = 0; i < renderers.Length; i++)
            renderers[i].enabled = show;
    }

    void EnableColliders(bool on)
    {
        for (int i = 0; i < colliders.Length; i++)
            colliders[i].enabled = on;
    }

    public void FadeInGUI()
    {
        ShowRenderers(true);
        EnableColliders(true);
        targetAlpha = 1;
    }

    public void FadeOutGUI()
    {
        EnableColliders(false);
        targetAlpha = 0;
    }

    /// <summary>
    /// Hides at once, with no fade.
    /// </summary>
    public void InstaKillGUI()
    {
        EnableColliders(false);
        alpha = targetAlpha = 0;
        SetAlpha();
        ShowRenderers(false);
    }

    public void SetText(string text)
    {
        textMesh.text = text;
    }
}
