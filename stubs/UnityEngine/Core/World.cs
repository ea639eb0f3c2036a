// Stand-in for the Unity engine's object world: messages by reflection, lifecycle, copies, coroutines, invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class World
    {
        internal const double Epsilon = 1e-5;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        // Set while a scene is built or a copy is made: components added then get no message until Wake.
        internal static List<Component> pending;

        internal sealed class Messages
        {
            internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, Pause, Pause0;
        }

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour target;
            internal readonly string method;
            internal readonly float rate;
            internal double due;

            internal Invocation(MonoBehaviour target, string method, float time, float rate)
            {
                this.target = target; this.method = method; this.rate = rate; due = Time.t + time;
            }
        }

        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();

        internal static Messages MessagesOf(Type t)
        {
            if (!messages.TryGetValue(t, out Messages m))
                messages[t] = m = new Messages
                {
                    Awake = FindMethod(t, "Awake"), OnEnable = FindMethod(t, "OnEnable"), Start = FindMethod(t, "Start"),
                    Update = FindMethod(t, "Update"), LateUpdate = FindMethod(t, "LateUpdate"),
                    OnDisable = FindMethod(t, "OnDisable"), OnDestroy = FindMethod(t, "OnDestroy"),
                    Pause = FindMethod(t, "OnApplicationPause", typeof(bool)), Pause0 = FindMethod(t, "OnApplicationPause"),
                };
            return m;
        }

        // Any visibility, walking base classes from the most derived one.
        internal static MethodInfo FindMethod(Type t, string name, params Type[] args)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Declared, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        // For SendMessage: a one-parameter method taking the value, else a parameterless one.
        internal static MethodInfo FindReceiver(Type t, string name, object value)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(Declared).Where(m => m.Name == name).ToArray();
                MethodInfo found = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null
                        ? !m.GetParameters()[0].ParameterType.IsValueType
                        : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                    ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (found != null) return found;
            }
            return null;
        }

        // As in Unity, an exception in a message is reported and the frame goes on.
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try
            {
                // Any message that returns IEnumerator, Awake and Update included, starts a
                // coroutine in this stub; Unity lets only certain messages, such as Start, run as
                // coroutines.
                if (m.Invoke(c, args) is IEnumerator e && c is MonoBehaviour b && b.go.activeInHierarchy) StartRoutine(b, e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        /// <summary>
        /// Exceptions are written to standard error here; Unity logs them to its console as errors.
        /// </summary>
        internal static void Report(Exception e) => Console.Error.WriteLine(e);

        internal static void Activate(Component c)
        {
            if (c.destroyed || c.deferred || !c.go.running) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Invoke(c, c.msgs.Awake, null);
            }
            if (c.go.running) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.enableCalled || c.destroyed || (c is Behaviour b && !b.on)) return;
            c.enableCalled = true;
            Invoke(c, c.msgs.OnEnable, null);
        }

        internal static void Disable(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Invoke(c, c.msgs.OnDisable, null);
        }

        // go just became running (now) or stopped running: its components and active children follow.
        internal static void Propagate(GameObject go, bool now)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.running != now) return;
                if (now) Activate(c);
                else
                {
                    Disable(c);
                    if (c is MonoBehaviour b) StopRoutines(b);
                }
            }
            foreach (Transform t in go.tr.children.ToArray())
                if (t.go.active && !t.go.destroyed && t.go.running == now) Propagate(t.go, now);
        }

        // Components held back while a scene was built or a copy made: all Awakes, then all OnEnables.
        internal static void Wake(List<Component> list)
        {
            // This stub calls every Awake in the list before any OnEnable; Unity runs each
            // script's OnEnable directly after its own Awake.
            foreach (Component c in list) c.deferred = false;
            foreach (Component c in list)
            {
                if (c.destroyed || c.awoken || !c.go.running) continue;
                c.awoken = true;
                Invoke(c, c.msgs.Awake, null);
            }
            foreach (Component c in list) if (c.awoken && c.go.running) Enable(c);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed || go.dying) return;
            go.dying = true;
            bool run = go.running;
            foreach (Component c in go.components.ToArray())
            {
                if (run) Disable(c);
                if (c is MonoBehaviour b) StopRoutines(b);
            }
            foreach (Transform t in go.tr.children.ToArray()) DestroyObject(t.go);
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken) Invoke(c, c.msgs.OnDestroy, null);
                c.destroyed = true;
                components.Remove(c);
            }
            go.tr.parent?.children.Remove(go.tr);
            objects.Remove(go);
            go.destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            // Destroying a Transform is silently ignored here, whereas Unity refuses it and logs
            // an error.
            if (c.destroyed || c.dying || c is Transform) return;
            c.dying = true;
            if (c.go.running) Disable(c);
            if (c is MonoBehaviour b) StopRoutines(b);
            if (c.awoken) Invoke(c, c.msgs.OnDestroy, null);
            c.destroyed = true;
            c.go.components.Remove(c);
            components.Remove(c);
        }

        // Instantiate: a deep copy of the object's hierarchy; references into it point into the copy.
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
            List<Component> outer = pending, mine = pending = new List<Component>();
            var map = new Dictionary<Object, Object>();
            try
            {
                GameObject copy = CopyTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> p in map.ToArray())
                    if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
                if (!(parent is null)) copy.tr.SetParent(parent, false);
            }
            finally { pending = outer; }
            if (outer != null) outer.AddRange(mine);
            else Wake(mine);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            if (src.tr is RectTransform r) go.AddComponent<RectTransform>().sizeDelta = r.sizeDelta;
            go.tr.lp = src.tr.lp; go.tr.lr = src.tr.lr; go.tr.ls = src.tr.ls;
            map[src] = go;
            map[src.tr] = go.tr;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform t in src.tr.children)
            {
                GameObject child = CopyTree(t.go, map);
                child.tr.par = go.tr;
                go.tr.children.Add(child.tr);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).on = b.on;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        // Objects (and delegate targets) are remapped into the copy; arrays, lists and [Serializable] classes of the game are copied.
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object t && map.TryGetValue(t, out Object n)
                    ? Delegate.CreateDelegate(x.GetType(), n, x.Method) : x).ToArray());
            if (v == null || v is string || v.GetType().IsValueType || depth > 8) return v;
            Type type = v.GetType();
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                if (a.Rank == 1) for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.FullName.StartsWith("System.")) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Step(c);
            return c;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                c.endOfFrame = false; c.until = -1; c.child = null; c.custom = null;
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Report(e); more = false; }
                if (c.done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                switch (c.routine.Current)
                {
                    case WaitForSeconds w: c.until = Time.t + w.seconds; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case Coroutine k:
                        if (k.done) continue;
                        c.child = k;
                        return;
                    case CustomYieldInstruction y:
                        if (!y.keepWaiting) continue;
                        c.custom = y;
                        return;
                    case IEnumerator e:
                        Coroutine nested = StartRoutine(c.owner, e);
                        if (nested.done) continue;
                        c.child = nested;
                        return;
                    default: c.frame = Time.frameCount + 1; return;
                }
            }
        }

        // A finished routine lets the routines waiting on it go on at once.
        static void Finish(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
            foreach (Coroutine w in routines.ToArray()) if (w.child == c && !w.done) Step(w);
        }

        internal static void StopRoutine(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
        }

        internal static void StopRoutines(MonoBehaviour b)
        {
            foreach (Coroutine c in routines.Where(c => ReferenceEquals(c.owner, b)).ToArray()) StopRoutine(c);
        }

        internal static void TickRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                {
                    StopRoutine(c);
                    continue;
                }
                bool ready = endOfFrame ? c.endOfFrame : !c.endOfFrame && (c.child != null ? c.child.done
                    : c.custom != null ? !c.custom.keepWaiting
                    : c.until >= 0 ? Time.t + Epsilon >= c.until
                    : Time.frameCount >= c.frame);
                if (ready) Step(c);
            }
        }

        internal static void TickInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (Time.t + Epsilon < i.due) continue;
                if (i.rate > 0) i.due += i.rate;
                else invokes.Remove(i);
                MethodInfo m = FindMethod(i.target.GetType(), i.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(i.target, m, null);
            }
        }

        internal static bool Runs(Component c) => !c.destroyed && c.enableCalled && c.go.running;
    }
}
