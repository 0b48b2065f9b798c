// Stand-in for Unity's engine (UnityEngine): rendering, sound, particles and animation, written for
// this project's build. Nothing is drawn or heard; the objects keep the values the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the values the game sets on textures, materials, meshes, sound, particles and
    /// animators. Mesh bumps its version when vertices or triangles are set, and mesh colliders
    /// read that version.
    /// </summary>
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        readonly int width, height;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public void Apply() { }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public Shader shader;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material(null);
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        internal Vector3[] verticesValue = new Vector3[0];
        internal int[] trianglesValue = new int[0];
        internal int version;
        Vector2[] uvValue = new Vector2[0];

        public Vector3[] vertices { get { return (Vector3[])verticesValue.Clone(); } set { verticesValue = (Vector3[])value.Clone(); version++; } }
        public int[] triangles { get { return (int[])trianglesValue.Clone(); } set { trianglesValue = (int[])value.Clone(); version++; } }
        public Vector2[] uv { get { return (Vector2[])uvValue.Clone(); } set { uvValue = (Vector2[])value.Clone(); } }

        /// <summary>
        /// Both recalculations do nothing here, whereas Unity computes normals and bounds from the
        /// vertices.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        Mesh meshValue;
        bool ownMesh;

        // As in Unity, reading mesh gives this filter its own copy of a shared mesh.
        public Mesh mesh
        {
            get
            {
                if (meshValue != null && !ownMesh)
                {
                    meshValue = new Mesh { verticesValue = meshValue.verticesValue, trianglesValue = meshValue.trianglesValue, uv = meshValue.uv };
                    ownMesh = true;
                }
                return meshValue;
            }
            set { meshValue = value; ownMesh = false; }
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true after Play, whereas in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class ParticleSystem : Component
    {
        internal bool emitting = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;

        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Linear between the keys, clamped outside them.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float span = keys[i].time - keys[i - 1].time;
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, span <= 0 ? 1 : (time - keys[i - 1].time) / span);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
