using UnityEngine;
using Planet;
/// <summary>
/// Holds the one ChestMining instance spawned from the Global pool.
/// </summary>
public class ChestMiningSystem : Singleton<ChestMiningSystem>
{
    ChestMining mChestMining;

    private void Awake()
    {
        mChestMining = PoolManager.Pools["Global"].Spawn("ChestMining").gameObject.GetComponent<ChestMining>();
    }

    /// <summary>
    /// Hides the creature when the world quits; it stays in the shared pool, which outlives the
    /// world, until Run shows it again.
    /// </summary>
    public void Reset()
    {
        NGUITools.SetActive(mChestMining.gameObject, false);
    }

    public bool Run(PlanetIsland planet, int srcIdx)
    {
        // The creature is active only after the main task is finished, but ChestCheck below runs
        // either way.
        NGUITools.SetActive(mChestMining.gameObject, Guide.GuideManager.Instance.IsMainTaskFinish);
        if (mChestMining.mPlanet != planet)
        {
            mChestMining.mPlanet = planet;
        }
        // Always returns true.
        mChestMining.ChestCheck(srcIdx);
        return true;
    }

    public void OnTapSomeone(GameObject g)
    {
        mChestMining.OnTapSomeone(g);
    }
}
