// Engine stand-in: the game engine's object model (objects, components, transforms, behaviours,
// messages), only the members that src/ calls plus what the host's part needs. No engine runs here:
// Engine.cs holds the host side that starts and drives the behaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>As in the engine, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Copies a game object with its children and components, as a root object.</summary>
        public static Object Instantiate(Object original) => ((GameObject)original).Copy();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Copy();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Destruction is immediate and only for game objects, so a component passed in stays;
            // Unity destroys components too and delays either until the frame ends.
            GameObject go = obj as GameObject;
            if (go == null)
                return;
            go.transform.parent = null;
            go.Remove();
        }

        /// <summary>
        /// A component passed in throws here, while Unity keeps that component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
    }

    /// <summary>
    /// Only game objects in the scene are searched, so a component type gives an empty array; Unity
    /// also returns components, assets and prefabs.
    /// </summary>
    public static class Resources
    {
        /// <summary>Every loaded object of that type, inactive ones too.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) => GameObject.scene.Where(type.IsInstanceOfType).ToArray();
    }

    public sealed class GameObject : Object
    {
        /// <summary>Every object of the scene, children too; a template (prefab) is not among them.</summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();

        public string tag = "Untagged";
        internal bool active = true, keep;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public Collider2D collider2D => GetComponent<Collider2D>();
        public Renderer renderer => GetComponent<Renderer>();

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.go = this;
            // As a scene loads them, a behaviour's public arrays start empty and its strings blank.
            if (component is MonoBehaviour)
                foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(component) == null))
                    if (f.FieldType.IsArray)
                        f.SetValue(component, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(string))
                        f.SetValue(component, "");
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A name with slashes is matched whole here, where Unity reads it as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        /// <summary>
        /// An undefined tag gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        /// <summary>Host: takes this object and its children out of the scene, to serve as a prefab.</summary>
        public GameObject AsTemplate()
        {
            foreach (GameObject o in Tree())
                scene.Remove(o);
            return this;
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>Runs the named method (any access, with or without its one parameter) on each
        /// behaviour of this object; nothing when the object is inactive.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                received |= b.Call(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log($"SendMessage {methodName} has no receiver on {name}");
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree())).ToList();

        internal void Remove()
        {
            foreach (GameObject o in Tree())
            {
                o.destroyed = true;
                scene.Remove(o);
                foreach (Component c in o.components)
                    c.destroyed = true;
            }
        }

        /// <summary>Public fields are copied, and references into the copied tree point at the copies.</summary>
        internal GameObject Copy()
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(map);
            copy.transform.localPosition = transform.position;
            foreach (GameObject o in copy.Tree())
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>())
                    foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                        f.SetValue(b, Remap(f.GetValue(b), map));
            return copy;
        }

        GameObject CopyTree(Dictionary<Object, Object> map)
        {
            // The copied root keeps the original's name; Unity appends (Clone) to it.
            var copy = new GameObject(name) { tag = tag, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components.Skip(1))
            {
                Component cc = c.CopyFor(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
                child.gameObject.CopyTree(map).transform.SetParent(copy.transform);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
                return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++)
                    result.SetValue(Remap(result.GetValue(i), map), i);
                return result;
            }
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public Collider2D collider2D => go.collider2D;
        public Renderer renderer => go.renderer;

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);

        /// <summary>An engine component is copied whole; a behaviour only by its public fields.</summary>
        internal virtual Component CopyFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.go = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>The rotation in degrees, in the order Quaternion.Euler takes them.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = rotation;
                double d = 180 / Math.PI;
                // Angles come out from -180 to 180, where Unity gives them from 0 to 360.
                return new Vector3((float)(Math.Asin(Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1)) * d),
                    (float)(Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y)) * d),
                    (float)(Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z)) * d));
            }
        }

        /// <summary>World position: the parent's position plus localPosition.</summary>
        public Vector3 position
        {
            // Parent rotation and scale are not applied here, though Unity applies both to
            // localPosition.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                SetParent(value);
                position = world;
            }
        }

        internal void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// The offset is added along world axes; Unity's default moves along the object's own
        /// rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) => position = position + translation;

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs the named method after that many seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time);

        public static void print(object message) => Debug.Log(message);

        internal bool Call(string methodName, object value = null)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                if (m == null)
                    continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null
                    : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                try
                {
                    m.Invoke(this, args);
                }
                catch (TargetInvocationException e)
                {
                    // An exception here ends the whole frame, whereas Unity logs it and goes on
                    // with the other behaviours.
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return true;
            }
            return false;
        }

        internal override Component CopyFor(GameObject owner)
        {
            var copy = (Component)Activator.CreateInstance(GetType());
            copy.go = owner;
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                f.SetValue(copy, f.GetValue(this));
            return copy;
        }
    }
}
