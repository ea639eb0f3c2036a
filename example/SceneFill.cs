/*
 * Gives built objects the defaults a loaded scene would have, by reflection. Fill walks the
 * hierarchy. For each game component, FillFields climbs the type chain until it reaches engine or
 * object types. On the way it sets null strings, null engine references, list elements and nested
 * plain classes, stopping at depth 5. Builders call Under and Set first, and Fill later leaves
 * those non-null fields alone. Make creates the child object, component or asset for one field.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Gives the serialized fields of built components what a deserialized Unity scene gives them:
/// engine objects left null become blank children (or assets) named after the field, strings "",
/// [Serializable] classes new instances with their own fields filled.
/// </summary>
static class SceneFill
{
    /// <summary>
    /// DeclaredOnly: each level is scanned on its own while the loops climb BaseType, so an
    /// inherited field is not visited twice.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    /// <summary>
    /// Engine components are not filled, and only engine-typed references get blanks made.
    /// </summary>
    static readonly Assembly Engine = typeof(GameObject).Assembly;

    public static void Fill(GameObject go)
    {
        // The count is read first, so children that Make adds under this object are not filled
        // again.
        int n = go.transform.childCount;
        foreach (var c in go.GetComponents<MonoBehaviour>())
            if (c.GetType().Assembly != Engine) FillFields(c, c.transform, 0);
        for (int i = 0; i < n; i++) Fill(go.transform.GetChild(i).gameObject);
    }

    /// <summary>Makes the named fields' objects under parent instead of under the component.</summary>
    public static void Under(Component c, GameObject parent, params string[] fields)
    {
        foreach (var name in fields)
        {
            var f = Field(c.GetType(), name);
            // Replaces whatever the field held with a new object under parent, named after the
            // field.
            f.SetValue(c, Make(f.FieldType, name, parent.transform));
        }
    }

    public static void Set(object o, string name, object value) => Field(o.GetType(), name).SetValue(o, value);

    static FieldInfo Field(Type t, string name)
    {
        // The most derived declaring type wins, and MissingFieldException follows when no level
        // has the name.
        for (; t != null; t = t.BaseType)
            if (t.GetField(name, All) is FieldInfo f) return f;
        throw new MissingFieldException(name);
    }

    static void FillFields(object o, Transform owner, int depth)
    {
        for (var t = o.GetType(); t != null && t != typeof(object) && t.Assembly != Engine; t = t.BaseType)
            foreach (var f in t.GetFields(All))
            {
                // Skips readonly fields, [NonSerialized] fields, and non-public fields without
                // [SerializeField].
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(o);
                if (ft == typeof(string))
                {
                    if (v == null) f.SetValue(o, "");
                }
                else if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
                {
                    // References to the game's own types stay null, as do fields marked
                    // [HideInInspector] and fields already set.
                    if (v == null && ft.Assembly == Engine && !f.IsDefined(typeof(HideInInspector))) f.SetValue(o, Make(ft, f.Name, owner));
                }
                else if (v is IList list)
                {
                    // Existing elements are filled in place, null entries are skipped, and no
                    // elements are added.
                    foreach (var e in list)
                        if (e != null && IsPlain(e.GetType()) && depth < 5) FillFields(e, owner, depth + 1);
                }
                else if (IsPlain(ft) && depth < 5)
                {
                    // The depth limit stops self-referencing types: a component sits at depth 0,
                    // and filling stops below depth 5.
                    if (v == null) f.SetValue(o, v = Activator.CreateInstance(ft, true));
                    FillFields(v, owner, depth + 1);
                }
            }
    }

    /// <summary>
    /// Plain means a concrete class that is not a collection or delegate and has a parameterless
    /// constructor. It must also be [Serializable] or from UnityEngine.Events.
    /// </summary>
    static bool IsPlain(Type t) =>
        t.IsClass && !t.IsAbstract && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
        && (t.IsDefined(typeof(SerializableAttribute)) || t.Namespace == "UnityEngine.Events")
        && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;

    static object Make(Type ft, string name, Transform parent)
    {
        if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
        {
            // An abstract component type cannot be added, so the field stays null.
            if (ft.IsAbstract) return null;
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (ft == typeof(GameObject)) return go;
            // Every GameObject already has a Transform, so it is returned rather than added.
            return ft == typeof(Transform) ? go.transform : go.AddComponent(ft);
        }
        // Texture2D is made at 2×2. Types without a parameterless constructor give null and the
        // field stays empty.
        var asset = ft == typeof(Texture2D) ? new Texture2D(2, 2)
            : ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? (UnityEngine.Object)Activator.CreateInstance(ft, true) : null;
        if (asset != null) asset.name = name;
        return asset;
    }
}
