/*
 * Gives a renderer its surface or dive look by replacing its material array, by setting each
 * material's shader, or both.
 */
using UnityEngine;

public class DiveMaterialSwapper : MonoBehaviour {

    public Material[] SurfaceMat;
    public Material[] DiveMat;
    private Renderer rend;
    public bool SwapMaterials = true;
    public bool SwapShaders;
    public Shader[] SurfaceShaders;
    public Shader[] DiveShaders;

    void Awake() {
        rend = GetComponent<Renderer>();
    }

    public void Dive() {
        if (SwapMaterials) rend.materials = DiveMat;
        if (SwapShaders) {
            // DiveShaders and SurfaceShaders are matched by index and need at least as many
            // entries as the renderer has materials.
            for (int i = 0; i < rend.materials.Length; i++) {
                rend.materials[i].shader = DiveShaders[i];
            }
        }
    }

    public void Surface() {
        if (SwapMaterials) rend.materials = SurfaceMat;
        if (SwapShaders) {
            for(int i = 0; i < rend.materials.Length; i++) {
                rend.materials[i].shader = SurfaceShaders[i];
            }
        }
    }
}
