/*
 * Loading screen kept in the "Global" pool. Spawning subscribes it to SceneManager's loading,
 * loaded and tip events and starts the bar at 10%. Progress moves the bar only forward. The loaded
 * event despawns the panel, and despawning removes the subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILoading : MonoBehaviour
{
    public UIProgressBar bar;
    public UILabel labPercent;
    public UILabel labTip;
    public float curPercent;
    
    void OnSpawned()
    {
        AudioManager.PlaySceneMusic("loading", true, 0f, true);

        Singleton<SceneManager>.Instance.OnLoadingEvent += this.OnLoadingEventHandler;
        Singleton<SceneManager>.Instance.OnLoadedEvent += this.OnLoadedEventHandler;
        Singleton<SceneManager>.Instance.OnTipEvent += this.OnTipEventHandler;
        curPercent = 0.1f;
        labPercent.text = "10%";
        bar.value = curPercent;
    }

    void OnLoadingEventHandler(float percent)
    {
        // Lower values are ignored, so 0.5 arriving after 0.6 leaves 0.6. The label is floored:
        // 0.456 shows 45%.
        if (curPercent < percent)
        {
            curPercent = percent;
        }
        bar.value = curPercent;
        labPercent.text = Mathf.FloorToInt(curPercent * 100) + "%";
    }

    void OnLoadedEventHandler()
    {
        // Returns the panel to the Global pool, which leads to OnDespawned and the unsubscribes.
        PoolManager.Pools["Global"].Despawn(this.transform);
    }

    void OnTipEventHandler(string txt)
    {
        SetTip(txt);
    }

	void OnDespawned()
    {
        // Without these, a pooled instance would still get events while hidden and would subscribe
        // twice on its next spawn.
        Singleton<SceneManager>.Instance.OnLoadingEvent -= this.OnLoadingEventHandler;
        Singleton<SceneManager>.Instance.OnLoadedEvent -= this.OnLoadedEventHandler;
        Singleton<SceneManager>.Instance.OnTipEvent -= this.OnTipEventHandler;
    }

    /// <summary>
    /// 更改tips
    /// </summary>
    public void SetTip(string txt)
    {
        if (string.IsNullOrEmpty(txt))
        {
            ConfigTable configTable = GameConfig.GeneralConfig[ConfigTableName.Loading_Tips];
            ConfigRow[] configRows = new ConfigRow[configTable.Values.Count];
            // Values are copied into an array so one can be picked by index; Unity's integer
            // Random.Range excludes its max, giving an index from 0 to Count - 1.
            configTable.Values.CopyTo(configRows, 0);
            int index = UnityEngine.Random.Range(0, configTable.Count);
            string strDesLanKey = configRows[index][LoadingTips.des];
            labTip.text = I2.Loc.ScriptLocalization.Get(strDesLanKey);
        }
        else
        {
            labTip.text = txt;
        }
    }

    public static void ShowUI(OnVoidHandler callback)
    {
        PoolManager.Pools["Global"].Spawn("UILoadingPanel");
        if (callback != null)
        {
            // The callback runs right after spawning, not after loading finishes.
            callback();
        }
    }
}
