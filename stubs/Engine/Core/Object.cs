// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour. The scene graph makes up
// what the scripts ask for (no scenes exist): see EngineHost for the lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_Id = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }
        public int GetInstanceID() => m_Id;
        internal bool Alive => !m_Destroyed;
        internal Object CloneRaw() { var o = (Object)MemberwiseClone(); o.m_Id = ++s_NextId; return o; }

        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive;
        public override int GetHashCode() => m_Id;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || !x.Alive, yNull = (object)y == null || !y.Alive;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => (object)o != null && o.Alive;

        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => EngineHost.Clone(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => EngineHost.Clone(original, parent, instantiateInWorldSpace);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var o = EngineHost.Clone(original, parent, false);
            var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0) EngineHost.After(t, () => Destroy(obj));
            else EngineHost.DestroyLater(obj);
        }
        public static void DestroyImmediate(Object obj) { if (obj) EngineHost.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub marks the root of any object's hierarchy, unlike Unity, which warns and
            // keeps nothing when the target is not a root object or on one.
            if (go) go.transform.root.gameObject.m_DontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true, m_Asset, m_DontDestroy, m_DestroyQueued, m_MadeUp;
        internal string m_Scene;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        // detached: not (yet) a scene root (a child being made, a clone being put together, an asset)
        internal GameObject(string name, bool detached)
        {
            this.name = name;
            m_Scene = EngineHost.SceneForNew;
            // Every object in this stub gets a RectTransform, unlike Unity, where a plain
            // GameObject has a Transform and only UI objects a RectTransform.
            m_Transform = new RectTransform { m_GameObject = this };
            m_Components.Add(m_Transform);
            if (!detached) EngineHost.s_Roots.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public Scene scene => new Scene(m_Transform.root.gameObject.m_Scene);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => EngineHost.AddComponent(this, type);

        // Made-up scene: a concrete component that is absent is added (abstract types / interfaces: null); the game's own
        // scripts only on an object made up for the missing scene (an object the host or a script built holds what it was given).
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            // Where no component matches, Unity returns null instead of adding one.
            return Makeable(type) && (m_MadeUp || type.Assembly == typeof(GameObject).Assembly) ? AddComponent(type) : null;
        }
        internal static bool Makeable(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters;
        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(type.IsInstanceOfType).ToArray();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.m_Components.OfType<T>());
            foreach (var c in go.m_Transform.m_Children.ToArray()) Collect(c.gameObject, includeInactive, list);
        }
        // Searches the tree; a concrete T found nowhere (not even on an inactive object) is added to this object.
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(true);
            foreach (var c in all)
                if (includeInactive || ((Component)(object)c).gameObject == this || ((Component)(object)c).gameObject.activeInHierarchy) return c;
            return all.Length == 0 && Makeable(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default;
        }
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                foreach (var c in t.gameObject.m_Components)
                    if (c is T r) return r;
            // This stub also matches components on inactive ancestors and adds a missing concrete
            // T, unlike Unity's GetComponentInParent, which skips inactive objects and returns
            // null when nothing matches.
            return Makeable(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default;
        }
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent) list.AddRange(t.gameObject.m_Components.OfType<T>());
            return list.ToArray();
        }

        // Searches the active scene objects; a path found nowhere is created as a new root (found inactive: null, as Unity).
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            bool inactive = false;
            foreach (var go in EngineHost.SceneObjects())
                if (go.name == parts[0])
                {
                    var t = go.transform;
                    for (int i = 1; i < parts.Length && t != null; i++)
                        t = t.m_Children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy) ?? t.m_Children.FirstOrDefault(c => c.name == parts[i]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    inactive |= t != null;
                }
            if (inactive) return null;
            // Unity returns null for a path that matches no object.
            var root = new GameObject(parts[0]) { m_MadeUp = true };
            return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in m_Components.OfType<MonoBehaviour>().ToArray()) EngineHost.Send(c, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => m_GameObject.GetComponentsInParent<T>();
        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) EngineHost.RefreshOne(mb); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
