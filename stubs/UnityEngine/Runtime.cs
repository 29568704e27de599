// Stand-in for the engine's (Unity) runtime services: simulated time, host-fed input, the
// application and its scene loading, PlayerPrefs kept in a file, logging and random numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_FixedTime, s_Real, s_Delta;
        static bool s_InFixed;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = Engine.FrameTime;

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_Real = s_Delta = 0;
            s_InFixed = false;
            timeScale = 1f;
        }

        internal static void BeginFrame()
        {
            // realtimeSinceStartup grows by one fixed frame time per frame, not by wall-clock time
            // as in Unity, so it runs as fast as the host steps frames.
            s_Real += Engine.FrameTime;
            s_Delta = Engine.FrameTime * timeScale;
            s_Time += s_Delta;
        }

        internal static bool NextFixedStep()
        {
            s_InFixed = s_FixedTime + fixedDeltaTime <= s_Time + 1e-7;
            if (s_InFixed) s_FixedTime += fixedDeltaTime;
            return s_InFixed;
        }

        internal static void EndFixed() { s_InFixed = false; }

        /// <summary>Scaled seconds since start; inside a fixed step, the fixed step's time.</summary>
        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : (float)s_Delta; } }
        /// <summary>
        /// Unity smooths this value over recent frames; here it is just deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Always the fixed frame length, where Unity gives the measured real length of the last
        /// frame; timeScale leaves it alone, as in Unity.
        /// </summary>
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)s_Real; } }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift, LeftShift, RightControl, LeftControl
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Input as the host sets it: held keys and keys down for one frame. The host has no
    /// mouse or touch screen, so the mouse stays still and unpressed and there are no touches.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
        }

        internal static void EndFrame() { down.Clear(); }

        /// <summary>Host: holds or releases a key; a key that goes down counts as down for this frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed) held.Remove(key);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        /// <summary>Raw axes: arrows and WASD for Horizontal and Vertical; the still mouse for Mouse X and Y.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
                case "Mouse X":
                case "Mouse Y": return 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        static float Axis(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor,
        IPhonePlayer, Android, LinuxPlayer, WP8Player
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Jumps from 0 straight to 1 when finished, where Unity reports progress in between while
        /// loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        internal void Finish() { isDone = true; }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get; internal set; }

        /// <summary>Loads at the end of this frame; every object not kept by DontDestroyOnLoad goes.</summary>
        public static void LoadLevel(int index) { Engine.QueueLoad(index, false, null); }
        public static void LoadLevelAdditive(int index) { Engine.QueueLoad(index, true, null); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.QueueLoad(index, false, new AsyncOperation()); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.QueueLoad(index, true, new AsyncOperation()); }

        /// <summary>
        /// Only prints the address to standard output, where Unity opens it in the system's
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    /// <summary>Typed preferences kept in a JSON file whose path the host sets (Engine.Reset).</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        internal static void Load(string file)
        {
            path = file;
            values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                : new Dictionary<string, JsonElement>();
        }

        public static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }

        public static void SetString(string key, string value) { values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetInt(string key, int value) { values[key] = JsonSerializer.SerializeToElement(value); }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }

        /// <summary>Between 0 and 1, both included.</summary>
        public static float value { get { return (float)(random.Next(0, 1000001) / 1000000.0); } }

        /// <summary>min included, max excluded (unless they are equal).</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }

    public class WWW : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get; private set; }

        /// <summary>
        /// Never downloads: the returned object is done at once with an error set, where Unity
        /// fetches the bundle or loads it from its cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW { error = "downloads are not available here" };
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        /// <summary>
        /// Fixed at 1280×720 and untouched by SetResolution, unlike Unity, which reports the
        /// display's current mode.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720 }; } }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.OpenGLCore; } }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Finishes at once and frees nothing, where Unity unloads assets no longer referenced.
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGL2, OpenGLES2, OpenGLES3, OpenGLCore, Null }
}
