/*
 * Drives the achievement entry button: it shows a badge with the number of new achievements and
 * shows the entry itself only once some achievement has occurred, and it does so only while the
 * current scene is the major city. It registers as an achievement network handler in Start,
 * unregisters in OnDestroy, and recounts on both callbacks. ShowAchievementWnd loads the panel
 * prefab asynchronously the first time, attaches it under the UI root and keeps the reference for
 * later openings.
 */
using UnityEngine;

public class AchievementTips : MonoBehaviour, IAchievementNetHandler
{
    #region Unity Components

    public Transform transBackground;

    public Transform transLabCount;

    public UILabel labelCounter;

    public GameObject[] objSub;

    #endregion

    AchievementPanel dlgAchievementPanel;

    void Start()
    {

        // The entry starts hidden until the count check decides whether it should show.
        this.SetVisible(false);

        this.SetNewsAchivementCount();

        AchievementNet.RegisterAchivementstHandler(this);
    }

    void OnDestroy()
    {
        AchievementNet.UnRegisterAchievementsHandler(this);
    }

    /// <summary>
    /// just some new achievement completed.
    /// </summary>
    public void OnReceiveNewsAchivement()
    {
        this.SetNewsAchivementCount();
    }

    public void OnReceiveListAchievement()
    {
        this.SetNewsAchivementCount();
    }

    public void ShowAchievementWnd()
    {
        if (this.dlgAchievementPanel == null)
        {
			// The panel reference is only set inside the load callback, after the prefab has
			// arrived.
			Asset.Load(PathConst.ResUIAchievement + "AchievementPanel.prefab", (result) =>
			                                           {
				GameObject go = NGUITools.AddChild(NGUITools.GetRoot(this.gameObject), result as GameObject);
				this.dlgAchievementPanel = go.GetComponent<AchievementPanel>();
				dlgAchievementPanel.ShowWindow(WindowShowEffect.COMMON);
			}
				);
        }
        else
        {
            dlgAchievementPanel.ShowWindow(WindowShowEffect.COMMON);
        }
    }


    #region logic functions

    private void SetNewsAchivementCount()
    {
        // Outside the major city scene nothing is updated, so the entry keeps whatever state it
        // had.
        if(Singleton<SceneManager>.Instance != null && 
            Singleton<SceneManager>.Instance.curScene != null &&
            Singleton<SceneManager>.Instance.curScene.SceneName.Equals(MajorCitySceneHandler.sceneName))
        {
            int iCount = DataManager.Instance().mAchievement.newsAchievementCount;
            if (iCount > 0)
            {
                this.SetTipShow(true);

                // The badge shows the count only when it is positive; zero hides background and
                // label together.
                this.labelCounter.text = iCount.ToString();
            }
            else
            {
                this.SetTipShow(false);
            }

            bool bAchievementCanBeShown = DataManager.Instance().mAchievement.HasAchievementAlreadyOccur();
            this.SetVisible(bAchievementCanBeShown);
        }
    }


    /// <summary>
    /// Background and counter label are switched together as one badge.
    /// </summary>
    private void SetTipShow(bool bShow)
    {
        if (this.transBackground != null)
        {
            this.transBackground.gameObject.SetActive(bShow);
            this.transLabCount.gameObject.SetActive(bShow);
        }
    }


    void SetVisible(bool bActive)
    {
        if (this.objSub == null)
        {
            return;
        }
        for (int i = 0; i < this.objSub.Length; ++i)
        {
            this.objSub[i].SetActive(bActive);
            // Colliders follow visibility so a hidden entry cannot be tapped.
            this.objSub[i].GetComponent<BoxCollider>().enabled = bActive;
        }
    }

    #endregion

 
}
