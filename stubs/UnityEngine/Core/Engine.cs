// Stand-in for the Unity engine's player loop (driven by the host through EngineHost), Time, Input and Screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<(int kind, Vector3 position, KeyCode key)> queue = new List<(int, Vector3, KeyCode)>();

        // Set by the DOTween stand-in; called once a frame with Time.deltaTime.
        public static Action<float> TweenTick;
        public static bool QuitRequested { get; set; }

        public static void RegisterScene(int buildIndex, Action build) => SceneManager.builders[buildIndex] = build;

        // Input is queued for the next frames: a frame takes at most one mouse event.
        public static void MouseDown(Vector3 screenPos) => queue.Add((0, screenPos, KeyCode.None));
        public static void MouseUp(Vector3 screenPos) => queue.Add((1, screenPos, KeyCode.None));
        public static void KeyUp(KeyCode key) => queue.Add((2, default, key));

        public static void Frame(float step = 1f / 60f)
        {
            Time.frameCount++;
            Time.ut += step;
            Time.deltaTime = step * Time.timeScale;
            Time.t += Time.deltaTime;
            bool mouse = false;
            while (queue.Count > 0 && !(mouse && queue[0].kind < 2))
            {
                var e = queue[0];
                queue.RemoveAt(0);
                if (e.kind == 2)
                {
                    Input.keys.Add(e.key);
                    continue;
                }
                mouse = true;
                Input.mousePosition = e.position;
                Input.down = e.kind == 0;
                Input.up = e.kind == 1;
            }

            Component[] all = World.components.ToArray();
            foreach (Component c in all)
                if (World.Runs(c) && !c.started)
                {
                    c.started = true;
                    World.Invoke(c, c.msgs.Start, null);
                }
            foreach (Component c in all) if (c.started && World.Runs(c)) World.Invoke(c, c.msgs.Update, null);
            foreach (Component c in all) if (c.started && World.Runs(c)) World.Invoke(c, c.msgs.LateUpdate, null);
            World.TickInvokes();
            World.TickRoutines(false);
            TweenTick?.Invoke(Time.deltaTime);
            // Physics steps once a frame with the scaled frame time rather than on fixedDeltaTime,
            // and no FixedUpdate message is sent.
            foreach (Rigidbody2D body in World.components.OfType<Rigidbody2D>().ToArray())
                if (!body.destroyed && body.go.running) body.Step(Time.deltaTime);
            World.TickRoutines(true);
            SceneManager.LoadPending();
            Input.down = Input.up = false;
            Input.keys.Clear();
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (Component c in World.components.ToArray())
            {
                if (c.destroyed || !c.awoken || !c.go.running) continue;
                if (c.msgs.Pause != null) World.Invoke(c, c.msgs.Pause, new object[] { paused });
                else World.Invoke(c, c.msgs.Pause0, null);
            }
        }

        // go (with its children) becomes an asset: out of the live world, kept across loads, still copyable.
        public static void MakeAsset(GameObject go)
        {
            bool was = go.running;
            go.asset = true;
            if (was) World.Propagate(go, false);
        }

        public static GameObject[] RootObjects() => World.objects.Where(g => g.tr.parent is null && g.live).ToArray();
    }

    public static class Time
    {
        internal static double t, ut;
        public static float deltaTime { get; internal set; }
        public static float time => (float)t;
        /// <summary>
        /// Advances by the host's unscaled step each frame rather than by wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup => (float)ut;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool down, up;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only the left button (0) is simulated; other buttons always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        // A queued key is pressed and released within its frame.
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only None and Escape exist here, with Unity's numeric values.
        /// </summary>
        None = 0, Escape = 27,
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, whereas Unity reports the real window or display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }
}
