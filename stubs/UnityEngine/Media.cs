// Stand-in for the Unity engine's rendering, text, animation, audio and particles (not Unity's
// code): nothing is drawn or heard; each keeps the state the scripts set, to be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderers hand out their own Material copies on the first read of material. Bounds and
    /// visibility come from the transform and any TextMesh, not from a mesh.
    /// </summary>
    public class Texture : Object { }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        /// <summary>
        /// Ids are handed out as 1, 2, 3 in first-use order, not as Unity's values.
        /// </summary>
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        public static void SetGlobalFloat(int id, float value) { globals[id] = value; }
        public static void SetGlobalColor(int id, Color value) { globals[id] = value; }
    }

    public class ShaderVariantCollection : Object
    {
        public void WarmUp() { }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();
        public Shader shader;
        public Texture mainTexture;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            properties = new Dictionary<int, object>(source.properties);
        }

        public Color color
        {
            get { return GetColor(Shader.PropertyToID("_Color")); }
            set { SetColor(Shader.PropertyToID("_Color"), value); }
        }
        public void SetFloat(int id, float value) { properties[id] = value; }
        public void SetInt(int id, int value) { properties[id] = (float)value; }
        public void SetColor(int id, Color value) { properties[id] = value; }
        public float GetFloat(int id) { object v; return properties.TryGetValue(id, out v) && v is float ? (float)v : 0f; }
        public Color GetColor(int id) { object v; return properties.TryGetValue(id, out v) && v is Color ? (Color)v : Color.white; }
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[0];
        // Reading material gives this renderer its own copies, as in Unity.
        [NonSerialized] bool own;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; own = false; }
        }

        Material[] Own()
        {
            if (!own)
            {
                Material[] copies = new Material[Math.Max(1, shared.Length)];
                for (int i = 0; i < copies.Length; i++)
                    copies[i] = i < shared.Length && shared[i] != null ? new Material(shared[i]) : new Material();
                shared = copies;
                own = true;
            }
            return shared;
        }

        public Material material
        {
            get { return Own()[0]; }
            set { Own()[0] = value; }
        }

        public Material[] materials
        {
            get { return (Material[])Own().Clone(); }
            set { shared = (Material[])value.Clone(); own = true; }
        }

        /// <summary>A unit cube scaled with the object; a text's box grows with its lines.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = transform.lossyScale;
                TextMesh text = GetComponent<TextMesh>();
                if (text != null)
                {
                    string[] lines = (text.text ?? "").Split('\n');
                    int longest = 0;
                    foreach (string line in lines) longest = Math.Max(longest, line.Length);
                    size = Vector3.Scale(size, new Vector3(0.01f, lines.Length * text.characterSize * 5, longest * text.characterSize * 3));
                }
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }

        /// <summary>Enabled, active, not shrunk to nothing, and inside the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Camera cam = Camera.main;
                return enabled && gameObject.activeInHierarchy && s.x != 0 && s.y != 0 && s.z != 0 && cam != null && cam.Sees(bounds);
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public float characterSize = 1f;
        public Color color = Color.white;
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture;
        public Rect pixelInset;
    }

    public class GUILayer : Behaviour { }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float panStereo;
        [NonSerialized] bool playing;
        [NonSerialized] public readonly List<AudioClip> OneShots = new List<AudioClip>();

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { OneShots.Add(clip); }
        /// <summary>
        /// volumeScale is ignored and only the clip is recorded, whereas Unity plays the clip at
        /// that scaled volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { OneShots.Add(clip); }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        [NonSerialized] public int Emitted;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Emit(int count) { Emitted += count; }
        /// <summary>
        /// Clear does nothing here, so Emitted keeps its count, whereas Unity removes the live
        /// particles.
        /// </summary>
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        [NonSerialized] public readonly Dictionary<int, object> Parameters = new Dictionary<int, object>();
        [NonSerialized] public readonly List<int> Triggers = new List<int>();
        [NonSerialized] public int State;

        /// <summary>
        /// This uses .NET string hashing, not Unity's hash, so the ids differ from Unity's.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }
        public void SetTrigger(int id) { Triggers.Add(id); }
        public void SetBool(int id, bool value) { Parameters[id] = value; }
        public void SetFloat(int id, float value) { Parameters[id] = value; }
        public void Play(int stateNameHash, int layer, float normalizedTime) { State = stateNameHash; }
    }

    public class AsyncOperation { }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object found;
            return registered.TryGetValue(path, out found) ? found : null;
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
