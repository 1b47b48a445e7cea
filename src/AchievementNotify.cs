/*
 * Lazily creates a single scene object that shows achievement popups. It loads the popup prefab
 * once, and each call instantiates it under the UI camera's NGUI root and hands it a star count
 * and a localized title.
 */
using UnityEngine;

public class AchievementNotify : MonoBehaviour
{

    private static AchievementNotify instance = null;
    private GameObject objPrefab = null;

    public static AchievementNotify Instance()
    {
        if (instance == null)
        {
            instance = new GameObject("AchievementNotify").AddComponent<AchievementNotify>();
            instance.objPrefab = Resources.Load(PathConst.ResUIAchievement + "AchievementNotify") as GameObject;
        }
        return instance;
    }

    private void OnDestroy()
    {
        // Clearing the static reference lets the next Instance call build a fresh object after
        // this one is destroyed.
        instance = null;
    }

    public void ShowAchievementNotify(achievement ach)
    {
        Camera ca = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        // Without the prefab or a camera on the UI layer, nothing is shown.
        if (objPrefab != null && ca != null)
        {
            GameObject gouiroot = NGUITools.GetRoot(ca.gameObject);
            GameObject gobehavior = NGUITools.AddChild(gouiroot, objPrefab);
            if (gobehavior != null)
            {
                AchievementNotifyBehavior behavior = gobehavior.GetComponent<AchievementNotifyBehavior>();
                AchievementData ad = Achievement.FindAchivement(ach);
                if (ad != null)
                {
                    // The stars shown are the larger of canTakeCount and star, e.g. canTakeCount 3
                    // and star 2 give 3.
                    int state = ad.canTakeCount > ad.star ? ad.canTakeCount : ad.star;

                    string title = I2.Loc.ScriptLocalization.Get(ad.name);

                    behavior.Play(state, title);

                }
            }
        }
    }


    /// <summary>
    /// Loads the prefab anew rather than using the cached one, and plays it with a fixed title.
    /// </summary>
    public void ShowAchievementTest(int level)
    {
        GameObject PrefabNotify = Resources.Load(PathConst.ResUIAchievement + "AchievementNotify") as GameObject;
        Camera ca = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        GameObject gouiroot = NGUITools.GetRoot(ca.gameObject);
        GameObject gobehavior = NGUITools.AddChild(gouiroot, PrefabNotify);
        AchievementNotifyBehavior behavior = gobehavior.GetComponent<AchievementNotifyBehavior>();
        behavior.Play(level, "测试木材");
    }
}
