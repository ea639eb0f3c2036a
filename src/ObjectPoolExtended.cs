/*
 * Pools BonusScorePoolObject instances in caller-owned lists. Unlike ObjectPool, GetObject ignores
 * the prefab when searching and reuses the first entry whose IsActive returns false, creating and
 * appending a new one only when every entry reports active. The static Get field keeps the first
 * instance to wake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolExtended : MonoBehaviour
{
    public static ObjectPoolExtended Get;

    private void Awake()
    {
        if (Get == null)
            Get = this;
    }

    public static void PreloadObjects(int totalPreloadObjects, BonusScorePoolObject prefab, Transform parent, List<BonusScorePoolObject> list)
    {
        for (var i = 0; i < totalPreloadObjects; i++) Create(prefab, parent, list);
    }

    private static BonusScorePoolObject Create(BonusScorePoolObject prefab, Transform parent, List<BonusScorePoolObject> list)
    {
        var instantiate = Instantiate(prefab);
        instantiate.transform.SetParent(parent);
        instantiate.SetActive(false);
        list.Add(instantiate);
        return instantiate;
    }

    public BonusScorePoolObject GetObject(BonusScorePoolObject prefab, Transform parent, List<BonusScorePoolObject> list)
    {
        int i = 0;
        for (; i < list.Count; i++)
        {
            if (!list[i].IsActive())
                break;
        }

        // No reusable entry was found, so the list grows by one.
        if (i == list.Count)
            return Create(prefab, parent, list);

        return list[i];
    }
}
