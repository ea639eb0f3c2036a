// Stand-in for the Unity engine's GameObject: components, activation, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true, kept, asset;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag not defined in the
        /// tag manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name)
        {
            this.name = name;
            World.objects.Add(this);
            Attach(tr = new Transform());
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.parent is null || tr.parent.gameObject.activeInHierarchy);

        // Not destroyed and not part of an asset (see EngineHost.MakeAsset).
        internal bool live
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; !(t is null); t = t.parent) if (t.gameObject.asset) return false;
                return true;
            }
        }

        internal bool running => live && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = running;
            active = value;
            if (running != was) World.Propagate(this, !was);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { r.m_Type0 })
                    if (need != null && GetComponent(need) is null) AddComponent(need);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(tr)) return tr;
                return tr.ReplaceWith(new RectTransform());
            }
            return Attach((Component)Activator.CreateInstance(type, true));
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            c.msgs = World.MessagesOf(c.GetType());
            components.Add(c);
            World.components.Add(c);
            if (World.pending != null)
            {
                c.deferred = true;
                World.pending.Add(c);
            }
            else if (running) World.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>
        /// Takes no includeInactive argument, so inactive objects and everything below them are
        /// always left out, as with Unity's default.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.tr.children) Collect(child.gameObject, found);
        }

        // Calls the method on every component of this object that has it (private ones too).
        public void SendMessage(string methodName, object value = null)
        {
            if (!running) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = World.FindReceiver(c.GetType(), methodName, value);
                if (m == null || c.destroyed) continue;
                received = true;
                World.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            // With no options argument, a missing receiver always logs this error, as Unity's
            // default RequireReceiver does; DontRequireReceiver cannot be chosen.
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // The first live, active object of that name; "a/b" looks for child b of root a.
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in World.objects)
            {
                if (!go.running || go.name != path[0] || (path.Length > 1 && !(go.tr.parent is null))) continue;
                if (path.Length == 1) return go;
                Transform t = go.tr.Find(path[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }
}
