// Stand-in for Unity's engine services (Unity is not to be had here): Time, Input, Debug,
// PlayerPrefs (kept in a file whose path is Host.PrefsFile), Resources (the assets the host
// registered), Application, the attributes, WaitForSeconds, and the Animation, Animator,
// AudioSource, Material, MeshRenderer and Camera components. Nothing is rendered or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static int frameCount;

        public static float time => frameCount * Host.FrameTime;
        /// <summary>One fixed step a frame, so this is also the step inside FixedUpdate.</summary>
        public static float deltaTime => Host.FrameTime;
    }

    public enum KeyCode
    {
        S,
        Escape,
        RightArrow,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool nextClick;
        static bool click;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && click;

        /// <summary>What the host pressed holds for exactly one frame.</summary>
        internal static void BeginFrame()
        {
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();
            click = nextClick;
            nextClick = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        /// <summary>Each value is kept with its kind in front: s for strings, i for ints.</summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(Host.PrefsFile)
                        ? File.ReadAllLines(Host.PrefsFile).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Reload() => values = null;

        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out var v) && v[0] == 's' ? v.Substring(1) : defaultValue;

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;

        public static void SetString(string key, string value) => Values[key] = "s" + value;
        public static void SetInt(string key, int value) => Values[key] = "i" + value;
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllLines(Host.PrefsFile, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        public static Object Load(string path, Type systemTypeInstance) =>
            assets.FirstOrDefault(a => a.path == path && systemTypeInstance.IsInstanceOfType(a.asset)).asset;

        public static Object[] LoadAll(string path, Type systemTypeInstance) =>
            assets.Where(a => a.path.StartsWith(path + "/") && systemTypeInstance.IsInstanceOfType(a.asset)).Select(a => a.asset).ToArray();
    }

    public static class Application
    {
        /// <summary>The process goes on; live behaviours get OnApplicationQuit as a quitting player sends.</summary>
        public static void Quit()
        {
            foreach (var b in Runtime.Live())
                Runtime.Send(b, "OnApplicationQuit");
        }

        /// <summary>No renderer here: writes an empty placeholder file at the path.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string folder = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            File.WriteAllBytes(filename, new byte[0]);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Plays for the clip length the host gave it (Host.SetClipLength).</summary>
    public class Animation : Behaviour
    {
        [SerializeField]
        internal float clipLength;
        [SerializeField]
        float playedAt;
        [SerializeField]
        bool playing;

        public bool isPlaying => playing && Time.time < playedAt + clipLength;

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop() => playing = false;
    }

    /// <summary>Holds the states the host gave it (Host.AddState): the first whose bool parameter has
    /// its value is current, and its root-motion velocity moves the object in the parent's space.</summary>
    public class Animator : Behaviour
    {
        [Serializable]
        internal class State
        {
            public string name, parameter;
            public bool value;
            public Vector3 velocity;
        }

        public float speed = 1;
        [SerializeField]
        internal List<State> states;
        [SerializeField]
        List<string> trueBools;
        [SerializeField]
        string current;

        public void SetBool(string name, bool value)
        {
            trueBools.Remove(name);
            if (value)
                trueBools.Add(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(current);

        internal void Step()
        {
            State state = states.FirstOrDefault(s => trueBools.Contains(s.parameter) == s.value);
            current = state?.name ?? "";
            if (state != null)
                transform.localPosition += state.velocity * speed * Time.deltaTime;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;

        internal AnimatorStateInfo(string name) { this.name = name; }

        public bool IsName(string name) => this.name == name;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        float playingUntil;

        public bool isPlaying => Time.time < playingUntil;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                playingUntil = Math.Max(playingUntil, Time.time + clip.length);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    /// <summary>A perspective camera looking along its forward axis; the screen is pixelWidth by
    /// pixelHeight with the origin at the bottom left.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int pixelWidth = 800, pixelHeight = 600;

        public static Camera main => (Camera)Runtime.Live().FirstOrDefault(b => b is Camera && b.CompareTag("MainCamera"));

        float HalfHeight => (float)Math.Tan(fieldOfView * Math.PI / 360);
        float Aspect => (float)pixelWidth / pixelHeight;

        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * new Vector3(
            (position.x / pixelWidth * 2 - 1) * HalfHeight * Aspect, (position.y / pixelHeight * 2 - 1) * HalfHeight, 1));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / local.z / (HalfHeight * Aspect) + 1) / 2 * pixelWidth,
                (local.y / local.z / HalfHeight + 1) / 2 * pixelHeight, local.z);
        }
    }
}
