// Stand-in for FastPool: pools that make copies of a prefab, cache them when put back and reuse them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled object's components are told when a copy is taken from its pool and when it goes back.
/// </summary>
public interface IFastPoolItem
{
    void OnFastInstantiate();
    void OnFastDestroy();
}

/// <summary>
/// The copies of one prefab: a copy put back is deactivated and kept, and the next one asked for
/// reuses it before a new copy is made. Copies destroyed meanwhile (their scene was unloaded) are
/// skipped.
/// </summary>
public class FastPool
{
    /// <summary>How many ready copies FillCache keeps.</summary>
    private const int PreloadCount = 1;

    private readonly List<GameObject> _cache = new List<GameObject>();

    internal FastPool(int id, GameObject sourcePrefab)
    {
        ID = id;
        SourcePrefab = sourcePrefab;
    }

    /// <summary>The pool's id, as GetPool(int) takes it (a pooled view is given it to find its pool).</summary>
    public int ID { get; private set; }

    internal GameObject SourcePrefab { get; set; }

    public void FillCache()
    {
        _cache.RemoveAll(copy => copy == null);
        while (_cache.Count < PreloadCount)
        {
            var copy = Object.Instantiate(SourcePrefab);
            copy.SetActive(false);
            _cache.Add(copy);
        }
    }

    public void ClearCache()
    {
        foreach (var copy in _cache)
        {
            if (copy != null)
            {
                Object.Destroy(copy);
            }
        }

        _cache.Clear();
    }

    public GameObject FastInstantiate(Transform parent)
    {
        var copy = TakeCached();
        if (copy == null)
        {
            copy = parent != null ? Object.Instantiate(SourcePrefab, parent) : Object.Instantiate(SourcePrefab);
        }
        else
        {
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = SourcePrefab.transform.localPosition;
            copy.transform.localRotation = SourcePrefab.transform.localRotation;
            copy.transform.localScale = SourcePrefab.transform.localScale;
            copy.SetActive(true);
        }

        return Taken(copy);
    }

    public GameObject FastInstantiate(Vector3 position, Quaternion rotation)
    {
        var copy = TakeCached();
        if (copy == null)
        {
            copy = Object.Instantiate(SourcePrefab, position, rotation);
        }
        else
        {
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(true);
        }

        return Taken(copy);
    }

    public void FastDestroy(GameObject copy)
    {
        if (copy == null || _cache.Contains(copy))
        {
            return;
        }

        foreach (var item in copy.GetComponentsInChildren<IFastPoolItem>(true))
        {
            item.OnFastDestroy();
        }

        copy.SetActive(false);
        copy.transform.SetParent(null, false);
        _cache.Add(copy);
    }

    private GameObject TakeCached()
    {
        _cache.RemoveAll(copy => copy == null);
        if (_cache.Count == 0)
        {
            return null;
        }

        var copy = _cache[_cache.Count - 1];
        _cache.RemoveAt(_cache.Count - 1);
        return copy;
    }

    private static GameObject Taken(GameObject copy)
    {
        foreach (var item in copy.GetComponentsInChildren<IFastPoolItem>(true))
        {
            item.OnFastInstantiate();
        }

        return copy;
    }
}

/// <summary>
/// The pools, one per prefab; a prefab's pool is made the first time it is asked for.
/// </summary>
public static class FastPoolManager
{
    private static readonly Dictionary<int, FastPool> Pools = new Dictionary<int, FastPool>();
    private static readonly Dictionary<GameObject, FastPool> PoolsByPrefab = new Dictionary<GameObject, FastPool>();
    private static int _lastId;

    static FastPoolManager()
    {
        HostLoop.Resetting += () =>
        {
            Pools.Clear();
            PoolsByPrefab.Clear();
        };
    }

    public static FastPool GetPool(GameObject prefab)
    {
        if (!PoolsByPrefab.TryGetValue(prefab, out var pool))
        {
            do
            {
                _lastId++;
            }
            while (Pools.ContainsKey(_lastId));

            pool = new FastPool(_lastId, prefab);
            Pools.Add(pool.ID, pool);
            PoolsByPrefab.Add(prefab, pool);
        }

        return pool;
    }

    /// <summary>
    /// A pool by id; an id no prefab has yet gets an empty pool that can only take copies back.
    /// </summary>
    public static FastPool GetPool(int id)
    {
        if (!Pools.TryGetValue(id, out var pool))
        {
            pool = new FastPool(id, null);
            Pools.Add(id, pool);
        }

        return pool;
    }
}

public static class FastPoolGameObjectExtensions
{
    public static GameObject FastInstantiate(this GameObject prefab)
    {
        return FastPoolManager.GetPool(prefab).FastInstantiate(null);
    }

    public static GameObject FastInstantiate(this GameObject prefab, Transform parent)
    {
        return FastPoolManager.GetPool(prefab).FastInstantiate(parent);
    }

    public static GameObject FastInstantiate(this GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return FastPoolManager.GetPool(prefab).FastInstantiate(position, rotation);
    }

    public static void FastDestroy(this GameObject copy, GameObject prefab)
    {
        FastPoolManager.GetPool(prefab).FastDestroy(copy);
    }
}
