// Stand-in for UnityEngine's rendering, text, audio and camera components (Renderer, MeshRenderer,
// LineRenderer, MeshFilter, Mesh, Material, TextMesh, AudioSource, AudioClip, Camera): plain
// objects that keep what is set and record what plays; nothing is drawn or heard.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Engine components that keep whatever is set on them and copy their state to a clone through
    /// ICopyState when Host copies a hierarchy; nothing is drawn and no sound plays.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { name = "Blank"; }

        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
        /// <summary>
        /// Empty in this stub, so normals and bounds never change, unlike Unity, which recomputes
        /// them from the vertices and triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public class Renderer : Component, ICopyState
    {
        Material owned;
        Material[] ownedArray;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        /// <summary>The material shared with the scene (the host sets it); reading material makes this renderer's own copy.</summary>
        public Material sharedMaterial { get; set; }

        public Material material
        {
            get
            {
                if (owned == null) owned = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                return owned;
            }
            set { sharedMaterial = value; owned = value != null ? new Material(value) : null; }
        }

        public Material[] materials
        {
            get => ownedArray ?? (ownedArray = new[] { material });
            set
            {
                ownedArray = value == null ? null : System.Array.ConvertAll(value, m => m != null ? new Material(m) : new Material());
                if (ownedArray != null && ownedArray.Length > 0) owned = ownedArray[0];
            }
        }

        void ICopyState.CopyStateTo(Component target, Dictionary<Object, Object> map)
        {
            var r = (Renderer)target;
            r.enabled = enabled; r.receiveShadows = receiveShadows; r.shadowCastingMode = shadowCastingMode;
            r.sharedMaterial = sharedMaterial;
            if (owned != null) r.owned = new Material(owned);
            CopyMore(r);
        }

        protected virtual void CopyMore(Renderer target) { }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int numCapVertices { get; set; }

        public int positionCount
        {
            get => points.Length;
            set => System.Array.Resize(ref points, value);
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class MeshFilter : Component, ICopyState
    {
        Mesh current;
        public Mesh mesh { get => current ?? (current = new Mesh()); set => current = value; }
        void ICopyState.CopyStateTo(Component target, Dictionary<Object, Object> map) => ((MeshFilter)target).current = current;
    }

    public class TextMesh : Component, ICopyState
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        void ICopyState.CopyStateTo(Component target, Dictionary<Object, Object> map) { ((TextMesh)target).text = text; ((TextMesh)target).color = color; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour, ICopyState
    {
        /// <summary>What this source was asked to play, oldest first (for the host).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Stop is called, unlike Unity, where it turns false once
        /// a clip that does not loop has finished.
        /// </summary>
        public void Play() { isPlaying = true; if (clip != null) played.Add(clip); }
        public void PlayOneShot(AudioClip clip) { if (clip != null) played.Add(clip); }
        public void Stop() => isPlaying = false;

        void ICopyState.CopyStateTo(Component target, Dictionary<Object, Object> map)
        {
            var a = (AudioSource)target;
            a.clip = clip; a.loop = loop; a.playOnAwake = playOnAwake; a.volume = volume; a.pitch = pitch;
            a.spatialBlend = spatialBlend; a.minDistance = minDistance; a.maxDistance = maxDistance; a.rolloffMode = rolloffMode;
        }
    }

    public class Camera : Behaviour, ICopyState
    {
        public float fieldOfView { get; set; } = 60f;
        void ICopyState.CopyStateTo(Component target, Dictionary<Object, Object> map) => ((Camera)target).fieldOfView = fieldOfView;
    }
}
