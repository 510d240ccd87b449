// The host's part: the few members Unity does not have, which the console start and the tests use
// to play the engine's role (step frames, give input, register assets, touch colliders, give
// animations their clips and states). Everything else in stubs/UnityEngine is Unity's own API.
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Seconds per frame; each frame has one fixed step.</summary>
        public const float FrameTime = 0.02f;

        static string prefsFile = "PlayerPrefs.txt";

        /// <summary>Where PlayerPrefs.Save writes and the next run reads.</summary>
        public static string PrefsFile
        {
            get { return prefsFile; }
            set
            {
                prefsFile = value;
                PlayerPrefs.Reload();
            }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Runtime.Frame();
        }

        /// <summary>The key reads as pressed down during the next frame.</summary>
        public static void Press(KeyCode key) => Input.nextKeys.Add(key);

        /// <summary>The mouse moves to the screen point and its left button goes down in the next frame.</summary>
        public static void Click(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.nextClick = true;
        }

        /// <summary>Makes a GameObject hierarchy a project asset (a prefab): no messages, not found
        /// in the scene. With a path, Resources.Load finds it there, named after the path's last part.</summary>
        public static GameObject Asset(GameObject prefab, string resourcesPath = null)
        {
            prefab.asset = true;
            if (resourcesPath != null)
            {
                prefab.name = Path.GetFileName(resourcesPath);
                Resources.assets.Add((resourcesPath, prefab));
            }
            return prefab;
        }

        /// <summary>The two colliders touch: phase is Enter, Stay or Exit.</summary>
        public static void Touch(Collider a, Collider b, string phase = "Enter") => Physics.Touch(a, b, phase);

        public static void SetClipLength(Animation animation, float seconds) => animation.clipLength = seconds;

        /// <summary>The animator is in the state while the bool parameter has the value, and the state's
        /// root motion moves the object at velocity (parent's space, times the animator's speed).</summary>
        public static void AddState(Animator animator, string state, string parameter, bool value, Vector3 velocity) =>
            animator.states.Add(new Animator.State { name = state, parameter = parameter, value = value, velocity = velocity });

        /// <summary>Unloads everything, as a new run of the player would start: every object destroyed
        /// (with its messages), the clock, input, invokes, coroutines and assets cleared, prefs reread.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            Resources.assets.Clear();
            Input.nextKeys.Clear();
            Input.nextClick = false;
            Input.BeginFrame();
            PlayerPrefs.Reload();
        }
    }
}
