// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour (coroutines, Invoke) and yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal World.Messages msgs;
        internal bool awoken, enableCalled, started, deferred;

        public GameObject gameObject => go;
        public Transform transform => go.tr;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public bool CompareTag(string tag) => go.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && !deferred && go.running)
                {
                    if (value) World.Enable(this);
                    else World.Disable(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        // Runs the routine at once up to its first yield; refused (as in Unity) on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return World.StartRoutine(this, routine);
        }

        public void StopAllCoroutines() => World.StopRoutines(this);

        // Invokes run on scaled time; only destroying the behaviour or CancelInvoke ends them.
        public void Invoke(string methodName, float time) => World.invokes.Add(new World.Invocation(this, methodName, time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            World.invokes.Add(new World.Invocation(this, methodName, time, repeatRate));
        public void CancelInvoke(string methodName) => World.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int frame;
        internal double until = -1;
        internal Coroutine child;
        internal CustomYieldInstruction custom;
    }

    // Stateless: the wait starts whenever it is yielded, so one instance may be shared.
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
