// Stand-in for the Unity engine's built-in components (not available here): camera, renderers,
// particles, animator, audio source and 2D colliders, kept as plain state with no rendering.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A camera. Only the orthographic mapping from screen pixels to world units is worked out.
    /// </summary>
    public class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// The first live, active and enabled camera tagged "MainCamera", or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Orthographic mapping: the screen centre is the camera's x,y and half the screen height
        /// spans orthographicSize units. The result's z is the camera's z plus position.z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = m_OrthographicSize / (EngineHost.ScreenHeight / 2f);
            Vector3 cam = transform.position;
            return new Vector3(
                cam.x + (position.x - EngineHost.ScreenWidth / 2f) * unitsPerPixel,
                cam.y + (position.y - EngineHost.ScreenHeight / 2f) * unitsPerPixel,
                cam.z + position.z);
        }
    }

    /// <summary>
    /// Base of all renderers: sorting, material and visibility.
    /// </summary>
    public class Renderer : Component
    {
        private Material m_Material;

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>The renderer's material; the same object as sharedMaterial (never copied).</summary>
        public Material material { get => m_Material; set => m_Material = value; }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }

        /// <summary>World-space bounds; an empty box at the object's position by default.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    /// <summary>
    /// Draws a sprite with a tint colour.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get; set; } = Color.white;

        /// <summary>
        /// The sprite's local bounds scaled by lossyScale and moved to the object's position (so a
        /// centred pivot gives a box centred on it); zero size without a sprite.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                {
                    return base.bounds;
                }
                Bounds local = m_Sprite.bounds;
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(local.center, scale), Vector3.Scale(local.size, scale));
            }
        }
    }

    /// <summary>
    /// A renderer for a skinned mesh.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
        private Mesh m_SharedMesh;

        public Mesh sharedMesh { get => m_SharedMesh; set => m_SharedMesh = value; }
        public bool updateWhenOffscreen { get; set; }
        public SkinQuality quality { get; set; }

        /// <summary>
        /// Copies the shared mesh's vertices into the given mesh (there is no skinning here).
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.vertices = m_SharedMesh.vertices;
        }
    }

    /// <summary>
    /// Holds the mesh of an object.
    /// </summary>
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    /// <summary>
    /// A particle system; only the settings the game writes are kept.
    /// </summary>
    public class ParticleSystem : Component
    {
        private bool m_Loop = true;
        private int m_MaxParticles = 1000;
        private Mesh m_ShapeMesh;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        /// <summary>Main settings; writes go straight to the particle system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public int maxParticles { get => m_System.m_MaxParticles; set => m_System.m_MaxParticles = value; }
        }

        /// <summary>Emission shape settings; writes go straight to the particle system.</summary>
        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public Mesh mesh { get => m_System.m_ShapeMesh; set => m_System.m_ShapeMesh = value; }
        }
    }

    /// <summary>
    /// State of an animator layer.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public float length;
        public float normalizedTime;
    }

    /// <summary>
    /// An animator with no animation: it keeps the played state and bool parameters. Every state
    /// lasts stateLength seconds and is reported at its start.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>Length reported for the current state; set by the host.</summary>
        public float stateLength = 1f;
        private string m_State;
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        /// <summary>Returns to the default state with default parameters.</summary>
        public void Rebind()
        {
            m_State = null;
            m_Bools = new Dictionary<string, bool>();
        }

        public void Play(string stateName)
        {
            m_State = stateName;
        }

        /// <summary>Stores a parameter (in a new dictionary, so copies made by Instantiate stay apart).</summary>
        public void SetBool(string name, bool value)
        {
            m_Bools = new Dictionary<string, bool>(m_Bools) { [name] = value };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = stateLength, normalizedTime = 0f };
        }
    }

    /// <summary>
    /// Plays audio clips by printing them. A clip counts as playing until its length has passed.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private AudioClip m_Playing;
        private float m_EndTime = float.NegativeInfinity;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }

        /// <summary>Set by the scene: the clip plays when the source is enabled (off unless set).</summary>
        public bool playOnAwake { get; set; }

        void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        /// <summary>True while a clip started by Play or PlayOneShot still has time left.</summary>
        public bool isPlaying => Time.time < m_EndTime;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            m_Playing = clip;
            m_EndTime = Mathf.Max(m_EndTime, Time.time + clip.length);
            Report("plays one shot", clip, m_Volume * volumeScale);
        }

        /// <summary>Starts clip from the beginning; nothing without a clip.</summary>
        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            m_Playing = m_Clip;
            m_EndTime = Time.time + m_Clip.length;
            Report("plays", m_Clip, m_Volume);
        }

        public void Pause()
        {
            m_EndTime = float.NegativeInfinity;
            Report("pauses", m_Playing ?? m_Clip, m_Volume);
        }

        public void Stop()
        {
            m_EndTime = float.NegativeInfinity;
            Report("stops", m_Playing ?? m_Clip, m_Volume);
        }

        /// <summary>Prints "object action clip", adding the volume when it is not 1.</summary>
        private void Report(string action, AudioClip sound, float effectiveVolume)
        {
            string message = gameObject.name + " " + action + " " + (sound == null ? "(no clip)" : sound.name);
            if (effectiveVolume == 0f)
            {
                message += " (muted)";
            }
            else if (effectiveVolume != 1f)
            {
                message += " (volume " + effectiveVolume.ToString("0.##", CultureInfo.InvariantCulture) + ")";
            }
            EngineHost.Print("sound", message);
        }
    }

    /// <summary>
    /// A 2D collider. Its shape is taken to be its object's SpriteRenderer bounds.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// A polygon-shaped 2D collider.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
    }

    /// <summary>
    /// 2D physics queries.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>
        /// The live, active, enabled colliders whose object's SpriteRenderer bounds contain point
        /// (in x and y).
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                SpriteRenderer sr = c.isActiveAndEnabled ? c.GetComponent<SpriteRenderer>() : null;
                if (sr == null)
                {
                    continue;
                }
                Bounds b = sr.bounds;
                if (point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }
    }
}
