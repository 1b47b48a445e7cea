// Stand-in for the PoolManager plug-in: named SpawnPools that hand out instances of registered prefabs and take them
// back. Spawn reuses a despawned instance (or instantiates one), activates it and broadcasts OnSpawned; Despawn broadcasts
// OnDespawned, deactivates it and puts it back under the pool. A name with no registered prefab is looked up with
// Resources.Load and registered.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pools maps pool names to SpawnPools. A pool registers itself in Awake, taking its name from its
/// object's name minus a trailing "Pool" when none was set. In OnDestroy it removes itself only
/// while it is still the pool under that name. Each pool keeps spawned and despawned lists and each
/// instance's prefab, so Spawn hands back a despawned instance of the same prefab before
/// instantiating another.
/// </summary>
public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public sealed class SpawnPoolsDict : Dictionary<string, SpawnPool>
{
    /// <summary>A new pool on its own object named "&lt;poolName&gt;Pool".</summary>
    public SpawnPool Create(string poolName)
    {
        var owner = new GameObject(poolName + "Pool");
        SpawnPool pool = owner.AddComponent<SpawnPool>();
        pool.poolName = poolName;
        this[poolName] = pool;
        return pool;
    }
}

public class SpawnPool : MonoBehaviour
{
    public string poolName = "";
    /// <summary>Registered prefabs by name.</summary>
    public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
    readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();
    readonly List<Transform> m_Spawned = new List<Transform>();
    readonly List<Transform> m_Despawned = new List<Transform>();

    public Transform group => transform;

    void Awake()
    {
        if (poolName.Length == 0) poolName = name.EndsWith("Pool") ? name.Substring(0, name.Length - 4) : name;
        PoolManager.Pools[poolName] = this;
    }

    void OnDestroy()
    {
        SpawnPool p;
        if (PoolManager.Pools.TryGetValue(poolName, out p) && p == this) PoolManager.Pools.Remove(poolName);
    }

    public void Add(Transform prefab)
    {
        if (!prefabs.ContainsKey(prefab.name)) prefabs[prefab.name] = prefab;
    }

    public bool IsSpawned(Transform instance) => m_Spawned.Contains(instance);

    // ---- spawning ----

    public Transform Spawn(string prefabName) => Spawn(prefabName, null, null, null);
    public Transform Spawn(string prefabName, Transform parent) => Spawn(prefabName, null, null, parent);
    public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabName, pos, rot, null);
    public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent) => Spawn(prefabName, (Vector3?)pos, rot, parent);

    // Without a position the instance takes its prefab's local position, rotation and scale under the parent.
    Transform Spawn(string prefabName, Vector3? pos, Quaternion? rot, Transform parent)
    {
        Transform prefab;
        if (!prefabs.TryGetValue(prefabName, out prefab))
        {
            var go = Resources.Load<GameObject>(prefabName);
            if (go == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return null;
            }
            prefab = go.transform;
            prefabs[prefabName] = prefab;
        }
        m_Spawned.RemoveAll(t => t == null);
        m_Despawned.RemoveAll(t => t == null);
        foreach (Transform gone in m_PrefabOf.Keys.Where(t => t == null).ToList()) m_PrefabOf.Remove(gone);
        Transform inst = m_Despawned.Find(t => m_PrefabOf[t] == prefab);
        if (inst != null) m_Despawned.Remove(inst);
        else
        {
            inst = (Transform)Instantiate(prefab);
            inst.name = prefab.name + (m_PrefabOf.Values.Count(p => p == prefab) + 1).ToString("000");
            m_PrefabOf[inst] = prefab;
        }
        inst.SetParent(parent != null ? parent : group, false);
        inst.localPosition = prefab.localPosition;
        inst.localRotation = prefab.localRotation;
        inst.localScale = prefab.localScale;
        if (pos.HasValue) inst.position = pos.Value;
        if (rot.HasValue) inst.rotation = rot.Value;
        m_Spawned.Add(inst);
        inst.gameObject.SetActive(true);
        inst.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
        return inst;
    }

    // ---- despawning ----

    public void Despawn(Transform instance) => Despawn(instance, null);

    public void Despawn(Transform instance, Transform parent)
    {
        if (!m_Spawned.Remove(instance))
        {
            Debug.LogError("SpawnPool " + poolName + ": " + (instance != null ? instance.name : "null") + " is not spawned by this pool");
            return;
        }
        instance.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
        instance.gameObject.SetActive(false);
        instance.SetParent(parent != null ? parent : group, false);
        m_Despawned.Add(instance);
    }

    public void Despawn(Transform instance, float seconds, Transform parent)
    {
        if (seconds <= 0f) Despawn(instance, parent);
        else StartCoroutine(DespawnLater(instance, seconds, parent));
    }

    IEnumerator DespawnLater(Transform instance, float seconds, Transform parent)
    {
        yield return new WaitForSeconds(seconds);
        if (instance != null && m_Spawned.Contains(instance)) Despawn(instance, parent);
    }
}
