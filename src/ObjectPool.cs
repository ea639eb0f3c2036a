/*
 * Pools GameObjects in lists owned by the caller. PreloadObjects fills a list with inactive copies
 * parented under a transform. GetObject returns the first inactive entry whose name equals the
 * prefab's name, or else creates and appends a new inactive copy. Callers activate what they
 * receive, and deactivating an object makes it reusable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


public class ObjectPool : MonoBehaviour
{
    public static ObjectPool Instance;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public static void PreloadObjects(int totalPreloadObjects, GameObject prefab, Transform parent, List<GameObject> list)
    {
        for (var i = 0; i < totalPreloadObjects; i++) Create(prefab, parent, list);
    }

    private static GameObject Create(GameObject prefab, Transform parent, List<GameObject> list)
    {
        var instantiate = Instantiate(prefab);
        // Unity appends "(Clone)" to instantiated names, so the copy is renamed to the prefab's
        // name for GetObject's name match to find it.
        instantiate.name = prefab.name;
        instantiate.transform.SetParent(parent);
        instantiate.SetActive(false);
        list.Add(instantiate);
        return instantiate;
    }

    public GameObject GetObject(GameObject prefab, Transform parent, List<GameObject> list)
    {
        int i = 0;
        for (; i < list.Count; i++)
        {
            if (!list[i].gameObject.activeSelf && prefab.name == list[i].name)
                break;
        }

        // i reaches Count only when no entry matched.
        if (i == list.Count)
            return Create(prefab, parent, list);

        return list[i];
    }
}
