// Stand-in for Unity's value types, static services and asset types (UnityEngine): vectors, colours,
// Mathf, Random, Time, Debug, PlayerPrefs (in memory), Application, Social, and the art, audio and
// animation components. There is no renderer or audio device: materials hold named colours, animators
// the state last played, audio sources what they were told to play.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// Unity's order: about z, then x, then y, in degrees.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);
        }
        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                double sinX = 2.0 * (w * x - y * z);
                double ex = Math.Abs(sinX) >= 1.0 ? Math.PI / 2 * Math.Sign(sinX) : Math.Asin(sinX);
                double ey = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
                double ez = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }
        static float Degrees(double radians) { return (float)((radians * 180.0 / Math.PI + 360.0) % 360.0); }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Abs(float v) { return Math.Abs(v); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run draws the same sequence until InitState is called, whereas
        /// Unity seeds its generator differently on each launch.
        /// </summary>
        static System.Random random_ = new System.Random(0);

        public static void InitState(int seed) { random_ = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random_.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum LogType { Error, Log, Exception }

    public interface ILogger
    {
        void Log(object message);
        void Log(LogType logType, object message);
    }

    public static class Debug
    {
        class Logger : ILogger
        {
            public void Log(object message) { Log(LogType.Log, message); }
            public void Log(LogType logType, object message)
            {
                Console.WriteLine(logType == LogType.Log ? "" + message : logType + ": " + message);
            }
        }

        public static ILogger logger { get; } = new Logger();
        public static void Log(object message) { logger.Log(message); }
        public static void LogError(object message) { logger.Log(LogType.Error, message); }
        public static void LogException(Exception exception) { logger.Log(LogType.Exception, exception); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held only in memory for the life of the process, unlike Unity, which writes prefs to
        /// disk; they outlive a destroyed manager but not the process.
        /// </summary>
        static Dictionary<string, object> prefs_ = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue)
        {
            lock (prefs_)
            {
                object v;
                return prefs_.TryGetValue(key, out v) && v is T t ? t : defaultValue;
            }
        }
        static void Set(string key, object value) { lock (prefs_) prefs_[key] = value; }

        public static bool HasKey(string key) { lock (prefs_) return prefs_.ContainsKey(key); }
        public static void DeleteAll() { lock (prefs_) prefs_.Clear(); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Both values are fixed defaults that code may set, unlike Unity, where they are read-only
        /// and report the real device and connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>
        /// Stand-in only: the last URL the game opened.
        /// </summary>
        public static string lastOpenedURL { get; internal set; }

        public static void OpenURL(string url)
        {
            // Only records and prints the address; unlike Unity, nothing is opened.
            lastOpenedURL = url;
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object, IPlaceholderArt { }
    public class AudioClip : Object, IPlaceholderArt { }

    /// <summary>
    /// There is no audio device: a source keeps its clip, volume and pause, and logs what it plays. As with
    /// Unity's playOnAwake, a source given a clip plays it from the start.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        bool paused_;

        /// <summary>
        /// True whenever a clip is set and not paused, even if Play was never called or the clip
        /// would have ended; Unity reports whether sound is actually playing.
        /// </summary>
        public bool isPlaying { get { return clip != null && !paused_; } }
        public void Play()
        {
            paused_ = false;
            Debug.Log("AudioSource " + name + " => " + clip.name + " at " + volume);
        }
        public void Pause() { paused_ = true; }
        public void UnPause() { paused_ = false; }
    }

    public class Material : Object, IPlaceholderArt
    {
        /// <summary>
        /// The shader properties this material answers HasProperty for.
        /// </summary>
        public string[] properties = new string[0];
        Dictionary<string, Color> colors_ = new Dictionary<string, Color>();

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            properties = source.properties;
            colors_ = new Dictionary<string, Color>(source.colors_);
        }

        public bool HasProperty(string propertyName) { return properties.Contains(propertyName); }
        public void SetColor(string propertyName, Color color) { colors_[propertyName] = color; }
        public Color GetColor(string propertyName)
        {
            Color c;
            return colors_.TryGetValue(propertyName, out c) ? c : Color.clear;
        }
    }

    public class Renderer : Behaviour
    {
        public Material[] sharedMaterials = new Material[0];
        Material[] instances_;

        /// <summary>
        /// As in Unity, the first read makes this renderer its own copies of the shared materials.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (instances_ == null) instances_ = sharedMaterials.Select(m => new Material(m)).ToArray();
                return instances_;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name_;
        public bool IsName(string name) { return name_ == name; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        string state_;

        public void Play(string stateName) { state_ = stateName; }
        /// <summary>
        /// Ignores its arguments and stores no parameter, unlike Unity's Animator, which keeps the
        /// value for its transitions.
        /// </summary>
        public void SetInteger(string name, int value) { }
        /// <summary>
        /// Ignores the layer and reports the last state passed to Play, with no transitions,
        /// whereas Unity reports the state the animator is in on that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name_ = state_ }; }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }
}
