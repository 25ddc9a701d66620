// Stand-in for CFX_SpawnSystem, the object pool of an effects add-on (not available here).
// GetNextObject(prefab, activate) hands out a copy of prefab: a copy of it made earlier that is now
// inactive is reused; otherwise a new copy is made with Object.Instantiate. A copy not already in the
// asked state is switched on (or off) with its children. Copies stay active until something switches
// them off, as the effects' own art and scripts are missing; copies and prefabs gone with a scene
// load leave the pool.
using System.Collections.Generic;
using UnityEngine;

public static class CFX_SpawnSystem
{
    static readonly Dictionary<GameObject, List<GameObject>> pools =
        new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

    public static GameObject GetNextObject(GameObject prefab, bool activate = true)
    {
        foreach (var gone in new List<GameObject>(pools.Keys))
            if (gone == null) pools.Remove(gone);
        if (!pools.TryGetValue(prefab, out var pool)) pools[prefab] = pool = new List<GameObject>();
        pool.RemoveAll(go => go == null);

        GameObject copy = pool.Find(go => !go.active);
        if (copy == null)
        {
            copy = (GameObject)Object.Instantiate(prefab);
            pool.Add(copy);
        }
        if (copy.active != activate) copy.SetActiveRecursively(activate);
        return copy;
    }
}
