// Stand-in for the TrashMan object pool (global TrashMan): spawn hands out a despawned copy of a prefab (or a
// new copy), despawn deactivates an object and keeps it for the next spawn. Own code written from the callers.
using System.Collections.Generic;
using UnityEngine;

public static class TrashMan
{
    private static readonly Dictionary<object, Stack<GameObject>> pools =
        new Dictionary<object, Stack<GameObject>>(ReferenceComparer.Instance);
    private static readonly Dictionary<object, GameObject> prefabOf =
        new Dictionary<object, GameObject>(ReferenceComparer.Instance);

    static TrashMan()
    {
        EngineLoop.Resetting += pools.Clear;
        EngineLoop.Resetting += prefabOf.Clear;
    }

    public static GameObject spawn(GameObject go, Vector3 position = default(Vector3),
        Quaternion rotation = default(Quaternion))
    {
        GameObject instance = null;
        Stack<GameObject> pool;
        if (pools.TryGetValue(go, out pool))
        {
            while (pool.Count > 0 && instance == null)
            {
                instance = pool.Pop();
            }
        }
        if (instance == null)
        {
            instance = Object.Instantiate(go);
            prefabOf[instance] = go;
        }
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);
        return instance;
    }

    // An object the pool did not hand out is destroyed.
    public static void despawn(GameObject go)
    {
        GameObject prefab;
        if (go == null)
        {
            return;
        }
        if (!prefabOf.TryGetValue(go, out prefab))
        {
            Object.Destroy(go);
            return;
        }
        Stack<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            pools[prefab] = pool;
        }
        if (pool.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(null);
        pool.Push(go);
    }
}
