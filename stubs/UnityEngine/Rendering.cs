// Stand-in for the engine's (Unity) rendering, animation and audio parts. Nothing is drawn or
// heard: each part keeps what is set and answers from it; cameras project points for the game.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LightShadows { None, Hard, Soft }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity returns null when no shader of that name
        /// exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { m_Name = name }; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        /// <summary>Bilinear blend of the four pixels around (u, v), clamped at the edges.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = Mathf.Clamp(u * width - 0.5f, 0f, width - 1), y = Mathf.Clamp(v * height - 0.5f, 0f, height - 1);
            int x0 = (int)x, y0 = (int)y, x1 = Mathf.Min(x0 + 1, width - 1), y1 = Mathf.Min(y0 + 1, height - 1);
            Color a = Color.Lerp(pixels[y0 * width + x0], pixels[y0 * width + x1], x - x0);
            Color b = Color.Lerp(pixels[y1 * width + x0], pixels[y1 * width + x1], x - x0);
            return Color.Lerp(a, b, y - y0);
        }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { m_Name = shader != null ? shader.name : string.Empty; }
        public Material(Material source)
        {
            m_Name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        /// <summary>
        /// The mesh is left untouched, while Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// This gets and sets the shared material itself, whereas Unity's material getter first
        /// gives the renderer its own copy.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        /// <summary>A box of the object's scale around its position.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public LightShadows shadows;
        public float intensity = 1f;
    }

    public class FlareLayer : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float[] layerCullDistances = new float[32];

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Points are always projected as by a perspective camera, and orthographicSize is never
        /// read, unlike Unity, which projects orthographic cameras by that size.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(local.z) < 1E-6f ? 1E-6f : local.z;
            return new Vector3((local.x / (z * tan * aspect) + 1f) * 0.5f, (local.y / (z * tan) + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public static class GeometryUtility
    {
        /// <summary>The six planes (left, right, bottom, top, near, far) facing into the camera's view.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward;
            float halfV = camera.fieldOfView * 0.5f, halfH = Mathf.Atan2(Mathf.Sin(halfV * Mathf.Deg2Rad) * camera.aspect, Mathf.Cos(halfV * Mathf.Deg2Rad)) * Mathf.Rad2Deg;
            return new[]
            {
                new Plane(t.rotation * (Quaternion.AngleAxis(halfH - 90f, Vector3.up) * Vector3.forward), p),
                new Plane(t.rotation * (Quaternion.AngleAxis(90f - halfH, Vector3.up) * Vector3.forward), p),
                new Plane(t.rotation * (Quaternion.AngleAxis(90f - halfV, Vector3.right) * Vector3.forward), p),
                new Plane(t.rotation * (Quaternion.AngleAxis(halfV - 90f, Vector3.right) * Vector3.forward), p),
                new Plane(f, p + f * camera.nearClipPlane),
                new Plane(-f, p + f * camera.farClipPlane)
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal, c = bounds.center, e = bounds.extents;
                float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (plane.GetDistanceToPoint(c) + r < 0f) return false;
            }
            return true;
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
    }

    public static class RenderSettings
    {
        public static Color ambientLight, ambientSkyColor, ambientEquatorColor, ambientGroundColor;
        public static float ambientIntensity = 1f;
        public static bool fog;
        public static Material skybox = new Material(Shader.Find("Skybox"));
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Both arguments are ignored, while Unity switches the quality level.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }

    public class ParticleSystem : Component
    {
        public struct Particle { public Color32 startColor; }

        public Color startColor = Color.white;
        public int particleCount { get; private set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// This only adds to a count that never falls, while in Unity particles die as their
        /// lifetime ends.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
        public void Play() { isPlaying = true; }
        /// <summary>
        /// withChildren is ignored, while Unity also stops child systems when it is true.
        /// </summary>
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000f, 600f, 1000f);
        public Texture2D[] alphamapTextures = new Texture2D[0];
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Keeps its parameters; with no controller it has no states to play.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        /// <summary>
        /// Any state counts as present once a controller is set, and Play does nothing. Unity
        /// checks the controller's real states and plays them.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) { return runtimeAnimatorController != null; }
        public void Play(int stateNameHash) { }
        public bool IsInTransition(int layerIndex) { return false; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { m_Name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Keeps its clip and state; every sound started is written to Engine.SoundLog.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, while Unity clears it once a non-looping clip ends.
            isPlaying = clip != null;
            if (clip != null) Engine.SoundLog.Add(clip.name);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) Engine.SoundLog.Add(oneShot.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip != null) Engine.SoundLog.Add(clip.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted and true returned. Unity returns false for a name that is not an
        /// exposed parameter of the mixer, and its GetFloat reads the mixer's value rather than
        /// only what was set.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
