/*
 * Spawns pooled particle effects at a world position, optionally scaled and delayed, through one
 * lazily created component that is reached via Instance(). PlayEff either spawns at once or waits
 * in a coroutine, and in both cases Do hands the object back to the pool after a timeout. LoadEff
 * spawns but leaves despawning to the caller. Scaling goes through a static map that keeps each
 * particle system's first seen start size, so the map outlives the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleEffectManager : MonoBehaviour
{
    private static BattleEffectManager instance = null;
    private static Dictionary<ParticleSystem, float> baseStartSizes = new Dictionary<ParticleSystem, float>();
    /// <summary>
    /// On the first call a new empty GameObject is created to host the component. OnDestroy clears
    /// the field, so a later call builds a fresh one.
    /// </summary>
    public static BattleEffectManager Instance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject();
            instance = obj.AddComponent<BattleEffectManager>();
        }
        return instance;
    }
    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// A delay of zero or less plays the effect in the same frame. A positive delay defers the
    /// whole spawn through DoPlayEff.
    /// </summary>
    public void PlayEff(string strName, Vector3 pos, float scale = 1.0f, float delaytime = 0.0f, float timeDestroy = 1.4f)
    {
        if(delaytime > 0)
        {
            StartCoroutine(DoPlayEff(strName,pos,scale,delaytime,timeDestroy));
        }
        else
            Do(strName, pos, scale, timeDestroy);
    }

    /// <summary>
    /// 加载特效，返回 GameObject
    /// </summary>
    public GameObject LoadEff(string szName, Vector3 pos, float scale = 1.0f, Transform parent = null)
    {
        if (string.IsNullOrEmpty(szName))
            return null;

        // The returned object is never despawned here, so the caller owns its return to the pool.
        GameObject go = Scene.GetPool().Spawn(szName, parent).gameObject;

        go.transform.position = pos;

        DoEffectScale(go, scale);

        return go;
    }
    private IEnumerator DoPlayEff(string szName, Vector3 pos, float scale, float delaytime,
        float timeDestroy)
    {
        yield return new WaitForSeconds(delaytime);

        Do(szName, pos, scale, timeDestroy);      
    }
    private void Do(string strName, Vector3 pos, float scale = 1.0f, float delay = 1.5f)
    {
        GameObject go = Scene.GetPool().Spawn(strName).gameObject;
        go.transform.position = pos;

        if (scale != 1.0f)
        {
            DoEffectScale(go, scale);
        }
        
        // The object goes back to the pool after 'delay' seconds and is parented under the pool's
        // transform.
        Scene.GetPool().Despawn(go.transform, delay, Scene.GetPool().transform);
    }

    private void DoEffectScale(GameObject obj, float scale)
    {
        ParticleSystem[] pss = obj.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < pss.Length; ++i )
        {
            // Every child system is forced to loop, so it keeps emitting until the timed despawn.
            pss[i].loop = true;
            // startSize is set from the size first seen on each pooled system, so reusing the same
            // instance does not compound the scale.
            float baseSize;
            if (!baseStartSizes.TryGetValue(pss[i], out baseSize))
            {
                baseSize = pss[i].startSize;
                baseStartSizes[pss[i]] = baseSize;
            }
            // For example, a base size of 0.5 at scale 2 gives 1.0. A later spawn of the same
            // instance at scale 3 gives 1.5, not 3.0.
            pss[i].startSize = baseSize * scale;
        }
    }
}
