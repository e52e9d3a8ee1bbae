// Stand-in for Unity's other parts, with no drawing or sound: Material, Shader, Renderer,
// Camera, Animator (triggers remembered), ParticleSystem (playing or not; a start is logged),
// Sprite, Texture2D, AudioClip, AudioSource (a start is logged; a clip that does not loop ends
// after its length) and AudioListener.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps rendering, animation, effects and sound as recorded state only. Materials store color,
    /// queue, ints and keywords, and AudioSource tracks playing sources in a shared set that
    /// Advance steps forward on each call.
    /// </summary>
    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader here, while Unity's Shader.Find returns null for a shader
        /// it does not know.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        [SerializeField] internal Color m_Color = Color.white;
        [SerializeField] internal int m_RenderQueue = -1;
        internal readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        internal readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) { name = shader?.name ?? ""; }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            m_Color = source.m_Color;
            m_RenderQueue = source.m_RenderQueue;
            ints = new Dictionary<string, int>(source.ints);
            keywords = new HashSet<string>(source.keywords);
        }

        public Color color { get => m_Color; set => m_Color = value; }
        public int renderQueue { get => m_RenderQueue; set => m_RenderQueue = value; }
        public void SetInt(string propertyName, int value) => ints[propertyName] = value;
        public int GetInt(string propertyName) => ints.TryGetValue(propertyName, out var v) ? v : 0;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material m_Material;
        bool ownsMaterial;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        /// <summary>As in Unity, the first read makes this renderer its own copy.</summary>
        public Material material
        {
            get
            {
                // This copy keeps the shared material's name; Unity names the copy it makes with "
                // (Instance)" appended.
                if (!ownsMaterial) { m_Material = new Material(m_Material); ownsMaterial = true; }
                return m_Material;
            }
            set { m_Material = value; ownsMaterial = false; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    [System.Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public class Camera : Behaviour
    {
        [SerializeField] internal float m_FieldOfView = 60f;

        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Runtime.objects)
                    if (go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        /// <summary>A pinhole projection: pixels from the bottom left, z the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height / 2f / (float)System.Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2);
            float depth = local.z == 0 ? 1e-5f : local.z;
            return new Vector3(Screen.width / 2f + local.x / depth * focal, Screen.height / 2f + local.y / depth * focal, local.z);
        }
    }

    public class Animator : Behaviour
    {
        internal readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play()
        {
            isPlaying = true;
            Debug.Log("[Effect] " + name + " plays");
        }

        public void Stop() => isPlaying = false;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Texture, rect and pivot are ignored, and the sprite gets an empty name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        static readonly HashSet<AudioSource> playing = new HashSet<AudioSource>();

        [SerializeField] internal AudioClip m_Clip;
        [SerializeField] internal bool m_Loop;
        [SerializeField] internal float m_Volume = 1f;
        float played;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }
        public bool isPlaying => playing.Contains(this);

        public void Play()
        {
            played = 0;
            if (clip == null) return;
            playing.Add(this);
            Debug.Log("[Sound] " + clip.name);
        }

        public void Stop() => playing.Remove(this);

        /// <summary>Sound runs in real time, held while AudioListener.pause is set.</summary>
        internal static void Advance(float dt)
        {
            if (AudioListener.pause) return;
            foreach (var source in new List<AudioSource>(playing))
            {
                source.played += dt;
                if (source.destroyed || (!source.loop && source.played >= source.clip.length)) playing.Remove(source);
            }
        }

        internal static void Reset() => playing.Clear();
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
}
