// Unity engine stand-in: GameObject and Component (components, activation, tags, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool self = true, prefab, ddol;
        /// <summary>
        /// Any string can be set as a tag here; Unity throws when a tag not defined in the project
        /// is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool rect)
        {
            objName = name;
            Attach(rect ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        internal void Attach(Component c) { c.go = this; comps.Add(c); }
        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.par == null || transform.par.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && !transform.root.gameObject.prefab;
        public void SetActive(bool value) { if (self == value) return; self = value; Engine.Refresh(this); }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    var old = transform;
                    var r = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, go = this };
                    comps[0] = r;
                    r.par = old.par;
                    if (old.par != null) old.par.kids[old.par.kids.IndexOf(old)] = r;
                    r.kids = old.kids;
                    foreach (var k in r.kids) k.par = r;
                    old.destroyed = true;
                }
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            foreach (var g in Engine.Tree(this)) if (includeInactive || g.activeInHierarchy) foreach (var c in g.comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public static GameObject Find(string name) => Engine.Find(name);

        /// <summary>
        /// A message that no component handles is dropped silently here, while Unity's default
        /// SendMessage logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName) => Send(methodName, null, false);
        public void SendMessage(string methodName, object value) => Send(methodName, value, true);
        void Send(string m, object v, bool hasArg)
        {
            if (destroyed || !activeInHierarchy) return;
            foreach (var c in comps.ToArray()) if (!c.destroyed) Engine.Call(c, m, v, hasArg);
        }
    }

    public class Component : Object
    {
        [NoCopy] internal GameObject go;
        [NoCopy] internal bool awoken, started, live;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool en = true;
        public bool enabled { get => en; set { if (en == value) return; en = value; if (go != null) Engine.Sync(this); } }
        public bool isActiveAndEnabled => en && go.activeInHierarchy;
    }
}
