/*
 * Builds the scenes in code, loads scene 0 and runs one simulated second of frames. It then reads
 * commands from standard input, one line at a time, and runs two frames after each command. Run
 * dispatches on the first word. Any word with an inner dot is sent to Call, which invokes a method
 * on a live component by reflection. Tap, Show and Find all use Active, which walks the active
 * hierarchy in order. A command that throws prints its message and the loop goes on. The loop
 * stops when input ends or EngineHost reports a quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: plays Unity's part. Loads scene 0, runs frames of 1/60 s and reads commands from
/// standard input, one a line (see README).
/// </summary>
static class Program
{
    /// <summary>
    /// Invariant culture means "0.5" parses the same on every machine locale, both for wait and
    /// drag and for Call's argument conversion.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        // Sixty frames of 1/60 s run before any command is read.
        Frames(60);
        string line;
        // The quit flag is checked before reading, so a quit ends the loop without waiting for
        // another line.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces give no empty words, and a blank line gives zero words and is
            // skipped.
            var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) continue;
            try
            {
                Run(a);
                // Every successful command gets two more frames before the next line is read. A
                // command that threw skips them.
                Frames(2);
            }
            catch (Exception e)
            {
                // A method called through MethodInfo.Invoke has its exception wrapped in
                // TargetInvocationException, so the inner message is the one printed.
                Console.WriteLine("Error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
            }
        }
    }

    static void Frames(int n)
    {
        // Stops early once a quit is requested, so a long wait ends at the quitting frame.
        for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.Frame(1 / 60f);
    }

    static void Run(string[] a)
    {
        switch (a[0])
        {
            // Converts seconds to frames: "wait 0.5" gives 30 frames, and "wait 0.01" gives 0.6,
            // which rounds to 1.
            case "wait": Frames((int)Math.Round(float.Parse(a[1], Inv) * 60)); break;
            // Only the release is sent. The name must match a KeyCode member exactly, or
            // Enum.Parse throws.
            case "key": EngineHost.KeyUp(Enum.Parse<KeyCode>(a[1])); break;
            case "tap": Tap(a[1]); break;
            case "drag": Drag(float.Parse(a[1], Inv)); break;
            // Pause, one frame, then resume, as when the app goes to the background and comes
            // back.
            case "background": EngineHost.ApplicationPause(true); Frames(1); EngineHost.ApplicationPause(false); break;
            case "show": Show(); break;
            default:
                // The dot must come after the first character, as in "GamePlay.Pick". A leading
                // dot falls through to the unknown-command message.
                if (a[0].IndexOf('.') > 0) Call(a);
                else Console.WriteLine("Unknown command: " + a[0]);
                break;
        }
    }

    /// <summary>Calls a public instance method on the first active, enabled component of the type, as a bound button does.</summary>
    static void Call(string[] a)
    {
        int dot = a[0].LastIndexOf('.');
        string type = a[0].Substring(0, dot), name = a[0].Substring(dot + 1);
        var args = a.Skip(1).ToArray();
        // The short runtime type name is compared exactly, so a subclass does not answer to its
        // base class's name.
        var c = Find(b => b.GetType().Name == type) ?? throw new Exception("No active " + type);
        // Candidates have the given name and at least as many parameters as arguments, with every
        // extra parameter optional. The fewest parameters wins: two arguments against Foo(a, b)
        // and Foo(a, b, c = 1) pick the first.
        var m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.Name == name && x.GetParameters().Length >= args.Length && x.GetParameters().Skip(args.Length).All(p => p.IsOptional))
            .OrderBy(x => x.GetParameters().Length).FirstOrDefault()
            ?? throw new Exception("No method " + a[0] + " taking " + args.Length + " argument(s)");
        var ps = m.GetParameters();
        // Parameters past the given arguments take their declared defaults. Enums are parsed by
        // member name, and everything else goes through Convert.ChangeType, so "3" becomes an int
        // 3.
        m.Invoke(c, ps.Select((p, i) => i >= args.Length ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, Inv)).ToArray());
    }

    static void Tap(string name)
    {
        // The first active object with that exact name, in Active's depth-first order, is the one
        // tapped.
        var go = Active().Select(x => x.go).FirstOrDefault(g => g.name == name) ?? throw new Exception("No active object " + name);
        var p = Camera.main.WorldToScreenPoint(go.transform.position);
        // Only the screen x and y are kept.
        p.z = 0;
        // Press and release are one frame apart, and one more frame follows the release.
        EngineHost.MouseDown(p);
        Frames(1);
        EngineHost.MouseUp(p);
        Frames(1);
    }

    static void Drag(float dx)
    {
        var c = Find(b => b is IDragHandler) ?? throw new Exception("Nothing to drag");
        // Starts at the screen centre, computed with integer division.
        var e = new PointerEventData(EventSystem.current) { position = new Vector2(Screen.width / 2, Screen.height / 2) };
        e.pressPosition = e.position;
        (c as IBeginDragHandler)?.OnBeginDrag(e);
        // Ten equal steps with one frame each: "drag 200" moves 20 px a step and ends 200 px right
        // of centre.
        for (int i = 0; i < 10; i++)
        {
            e.delta = new Vector2(dx / 10, 0);
            e.position = e.position + e.delta;
            ((IDragHandler)c).OnDrag(e);
            Frames(1);
        }
        (c as IEndDragHandler)?.OnEndDrag(e);
    }

    static void Show()
    {
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().buildIndex);
        foreach (var (go, path) in Active())
        {
            var text = go.GetComponent<Text>();
            var mesh = go.GetComponent<TextMesh>();
            var shape = go.GetComponent<MeshFilter>();
            // Text wins over TextMesh. A mesh name, if any, is appended in brackets, for example
            // "Canvas/Score: 3".
            Console.WriteLine((text != null ? path + ": " + text.text : mesh != null ? path + ": " + mesh.text : path)
                + (shape != null && shape.mesh != null ? " [" + shape.mesh.name + "]" : ""));
        }
    }

    /// <summary>
    /// Only enabled behaviours on active objects are considered, in Active's order and then in
    /// component order.
    /// </summary>
    static MonoBehaviour Find(Func<MonoBehaviour, bool> match) =>
        Active().SelectMany(x => x.go.GetComponents<MonoBehaviour>()).FirstOrDefault(b => b.enabled && match(b));

    /// <summary>Every active object, depth first in creation order, with its path.</summary>
    static IEnumerable<(GameObject go, string path)> Active()
    {
        foreach (var root in EngineHost.RootObjects())
            foreach (var x in Active(root, ""))
                yield return x;
    }

    static IEnumerable<(GameObject go, string path)> Active(GameObject go, string prefix)
    {
        // Skipping an inactive object skips its whole subtree, so activeSelf is enough here.
        if (!go.activeSelf) yield break;
        string path = prefix + go.name;
        yield return (go, path);
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (var x in Active(go.transform.GetChild(i).gameObject, path + "/"))
                yield return x;
    }
}
