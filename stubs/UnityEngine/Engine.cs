// Engine stand-in: the host side of the game engine. Engine.Frame plays one frame: Start, contacts,
// pointer events, Update and due Invokes; the example and the tests call it in the engine's place.
// Time, Input, PlayerPrefs and Application hold the engine state that src/ reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, time, timeScale = 1;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        public static string loadedLevelName;
        /// <summary>Host: set once the game asked to quit.</summary>
        public static bool quitAsked;

        /// <summary>Scenes are not written, so a level loads empty: only objects kept by
        /// DontDestroyOnLoad stay.</summary>
        public static void LoadLevel(string name)
        {
            foreach (GameObject o in GameObject.scene.Where(o => o.transform.parent == null && !o.keep).ToList())
                o.Remove();
            loadedLevelName = name;
        }

        /// <summary>
        /// This only records the request, where Unity closes the running player.
        /// </summary>
        public static void Quit() => quitAsked = true;
    }

    public static class Engine
    {
        class Call { public MonoBehaviour target; public string method; public float due; }

        static readonly List<Call> invokes = new List<Call>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static GameObject hovered, pressed;
        static bool pressing, releasing;

        internal static void Schedule(MonoBehaviour target, string method, float seconds) =>
            invokes.Add(new Call { target = target, method = method, due = Time.time + seconds });

        /// <summary>Empties the scene and the engine state, as before a new run.</summary>
        public static void Reset()
        {
            foreach (GameObject o in GameObject.scene.ToList())
                o.Remove();
            invokes.Clear();
            contacts.Clear();
            hovered = pressed = null;
            pressing = releasing = false;
            Input.down.Clear();
            Input.mousePosition = Vector3.zero;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Application.loadedLevelName = null;
            Application.quitAsked = false;
        }

        /// <summary>The pointer's button goes down at the pointer's place, in the next frame.</summary>
        public static void Press(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            pressing = true;
        }

        public static void Move(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        public static void Release() => releasing = true;

        public static void PressKey(KeyCode key) => Input.down.Add(key);

        /// <summary>Plays frames of the given length until that much game time has passed.</summary>
        public static void Run(float seconds, float frame = 0.02f)
        {
            for (float end = Time.time + seconds; Time.time < end;)
                Frame(frame);
        }

        public static void Frame(float seconds = 0.02f)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
                if (b.gameObject.activeInHierarchy && !b.destroyed)
                {
                    b.started = true;
                    b.Call("Start");
                }
            Contacts();
            Pointer();
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.gameObject.activeInHierarchy && !b.destroyed)
                    b.Call("Update");
            for (Call due; (due = invokes.Where(c => c.due <= Time.time).OrderBy(c => c.due).FirstOrDefault()) != null;)
            {
                invokes.Remove(due);
                if (!due.target.destroyed)
                    due.target.Call(due.method);
            }
            Input.down.Clear();
        }

        static List<MonoBehaviour> Behaviours() => GameObject.scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static List<Collider2D> Colliders() =>
            GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static (Vector3 center, float halfX, float halfY) Box(Collider2D c)
        {
            Vector3 s = c.transform.lossyScale;
            return (c.transform.position, Math.Abs(c.size.x * s.x) / 2, Math.Abs(c.size.y * s.y) / 2);
        }

        static bool Valid(Collider2D c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>Overlapping boxes of two objects get OnTriggerEnter2D once per contact, and
        /// OnTriggerExit2D when they part.</summary>
        static void Contacts()
        {
            List<Collider2D> all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    var (a, ax, ay) = Box(all[i]);
                    var (b, bx, by) = Box(all[j]);
                    // Any two enabled colliders of different objects touch here, without the
                    // Rigidbody2D and trigger setting that Unity needs, and no OnTriggerStay2D is
                    // ever sent.
                    if (all[i].gameObject != all[j].gameObject && Math.Abs(a.x - b.x) < ax + bx && Math.Abs(a.y - b.y) < ay + by)
                        now.Add((all[i], all[j]));
                }
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)).ToList())
                Touch(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
                if (Valid(a) && Valid(b))
                    Touch(a, b, "OnTriggerExit2D");
            contacts = now;
        }

        static void Touch(Collider2D a, Collider2D b, string message)
        {
            if (Valid(a) && Valid(b))
                a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (Valid(a) && Valid(b))
                b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The nearest (lowest z) enabled collider under the pointer gets the pointer's events.</summary>
        static void Pointer()
        {
            Vector3 p = Camera.main != null ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
            GameObject over = Colliders().Where(c =>
            {
                var (center, hx, hy) = Box(c);
                return Math.Abs(p.x - center.x) <= hx && Math.Abs(p.y - center.y) <= hy;
            }).OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
            // Unlike Unity, no OnMouseOver or OnMouseDrag is sent while the pointer rests or the
            // button stays down; only enter, exit, down and up messages go out.
            if (over != hovered)
            {
                if (hovered != null)
                    hovered.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                if (over != null)
                    over.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
                hovered = over;
            }
            if (pressing)
            {
                pressing = false;
                pressed = over;
                over?.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            if (releasing)
            {
                releasing = false;
                if (pressed != null)
                {
                    GameObject target = pressed;
                    pressed = null;
                    target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                    if (target == over)
                        target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
