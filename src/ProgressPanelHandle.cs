/*
 * Drives the countdown ProgressPanel on each building's behavior: it shows the panel when
 * construction, upgrade, research or recruiting starts and hides it when that work finishes, is
 * sped up or is cancelled. StartListenEvent and CancelListenEvent wire and unwire the same
 * handlers and should be paired. InitProgressPanel shows panels for work that is already running
 * when it is called. Each show handler reads current state from BuildingManager, BarrackManager or
 * ScienceSys rather than from the event, and does nothing when that work is not running.
 */
using UnityEngine;
using System.Collections.Generic;
using RecruitSystem;
using Construction;
public class ProgressPanelHandle
{
    /// <summary>
    /// Looks the panel up through the building's behavior and returns null when that behavior is
    /// missing.
    /// </summary>
    public ProgressPanel GetProgressPanel(int holeId)
    {
        if (BuildingManager.Instance.Get(holeId).behavior != null)
        {
            return BuildingManager.Instance.Get(holeId).behavior.progressPanel;
        }
        return null;
    }
    public void StartListenEvent()
    {
        BuildingUpgrade.AfterToServer += ShowConstructionProgressPanel;
        BuildingConstruct.AfterToServer += ShowConstructionProgressPanel;
        BuildingFinish.AddListener(HideConstructionProgressPanel);
        BuildingSpeedup.AfterToServer += HideConstructionProgressPanel;
        BuildingCancel.AfterToServer += HideConstructionProgressPanel;
        ScienceSys.Instance().OnKeyanBegin += ShowWarcolledgeProgressPanel;
        ScienceSys.Instance().OnTushuguanBegin += ShowTuTushuguanProgressPanel; 
        ScienceSys.Instance().OnKeyanEnd += HideWarcolledgeProgressPanel;
        ScienceSys.Instance().OnTushuguanEnd += HideTuTushuguanProgressPanel;
        RecruitManager.Instance.OnBeginRecruit += ShowRecruitProgressPanel;
        RecruitManager.Instance.OnCancelRecruit += HideRecruitProgressPanel;
        RecruitManager.Instance.OnFinishRecruit += HideRecruitProgressPanel;
    }

    public void CancelListenEvent()
    {
        BuildingUpgrade.AfterToServer -= ShowConstructionProgressPanel;
        BuildingConstruct.AfterToServer -= ShowConstructionProgressPanel;
        BuildingFinish.RemoveListener(HideConstructionProgressPanel);
        BuildingSpeedup.AfterToServer -= HideConstructionProgressPanel;
        BuildingCancel.AfterToServer -= HideConstructionProgressPanel;
        ScienceSys.Instance().OnKeyanBegin -= ShowWarcolledgeProgressPanel;
        ScienceSys.Instance().OnTushuguanBegin -= ShowTuTushuguanProgressPanel;
        ScienceSys.Instance().OnKeyanEnd -= HideWarcolledgeProgressPanel;
        ScienceSys.Instance().OnTushuguanEnd -= HideTuTushuguanProgressPanel;
        RecruitManager.Instance.OnBeginRecruit -= ShowRecruitProgressPanel;
        RecruitManager.Instance.OnCancelRecruit -= HideRecruitProgressPanel;
        RecruitManager.Instance.OnFinishRecruit -= HideRecruitProgressPanel;
    }

    /// <summary>
    /// Only the one building returned by GetOperating gets a construction panel, while every
    /// operating barrack gets its own recruit panel; each research panel shows only if its slot is
    /// currently researching.
    /// </summary>
    public void InitProgressPanel()
    {
        ShowWarcolledgeProgressPanel();
        ShowTuTushuguanProgressPanel();
        List<Barrack> barrackList = RecruitSystem.BarrackManager.Instance.GetOperatings();
        foreach(Barrack barrack in barrackList) {
            ShowRecruitProgressPanel(barrack.hole_id);
        }
        BuildingData data = BuildingManager.Instance.GetOperating();
        if (data != null)
        {
            ShowConstructionProgressPanel(data.instance_id);
        }
    }

    /// <summary>
    /// Uses the first ZHANZHENGXUEYUAN building found and research slot 1, and the TUSHUGUAN
    /// handlers below mirror this with slot 2. The total duration comes from GetSearchingTimeLimit,
    /// and the finish time comes from Finish_time converted by TimeUtil.GetDateTime, shown with the
    /// rect_bg background.
    /// </summary>
    private void ShowWarcolledgeProgressPanel()
    {
        BuildingData buildingData = BuildingManager.Instance.GetFirstByType((int)building_type.ZHANZHENGXUEYUAN);
        if (buildingData == null)
        {
            return;
        }
        ProgressPanel progress = GetProgressPanel(buildingData.instance_id);
        research_data researchInfo = ScienceSys.Instance().Researching(1);
        if (researchInfo != null)
        {
            int totalSeconds = ScienceSys.Instance().GetSearchingTimeLimit(researchInfo);
            progress.ShowPanel(TimeUtil.GetDateTime(researchInfo.Finish_time), totalSeconds, ScienceSys.GetHeadTexture(researchInfo.Research_type, CampBelongType.Camp_Mine), "rect_bg", true);
        }
    }

    /// <summary>
    /// Hiding needs only the building lookup; if no ZHANZHENGXUEYUAN building exists, the end event
    /// is ignored.
    /// </summary>
    private void HideWarcolledgeProgressPanel()
    {
        BuildingData buildingData = BuildingManager.Instance.GetFirstByType((int)building_type.ZHANZHENGXUEYUAN);
        if (buildingData == null)
        {
            return;
        }
        ProgressPanel progress = GetProgressPanel(buildingData.instance_id);
        progress.HidePanel();
    }

    private void ShowTuTushuguanProgressPanel()
    {
        BuildingData buildingData = BuildingManager.Instance.GetFirstByType((int)building_type.TUSHUGUAN);
        if (buildingData == null)
        {
            return;
        }
        ProgressPanel progress = GetProgressPanel(buildingData.instance_id);
        research_data researchInfo = ScienceSys.Instance().Researching(2);
        if (researchInfo != null)
        {
            int totalSeconds = ScienceSys.Instance().GetSearchingTimeLimit(researchInfo);
            progress.ShowPanel(TimeUtil.GetDateTime(researchInfo.Finish_time), totalSeconds, ScienceSys.GetHeadTexture(researchInfo.Research_type, CampBelongType.Camp_Mine), "rect_bg", true);
        }
    }

    private void HideTuTushuguanProgressPanel()
    {
        BuildingData buildingData = BuildingManager.Instance.GetFirstByType((int)building_type.TUSHUGUAN);
        if (buildingData == null)
        {
            return;
        }
        ProgressPanel progress = GetProgressPanel(buildingData.instance_id);
        progress.HidePanel();
    }

    /// <summary>
    /// Returns without showing anything for holes that are not barracks or are not recruiting. The
    /// icon is loaded from Resources under PathConst.ResArmyIconRoot using the round icon name of
    /// the army being recruited. It is shown on a circle_bg background, counting down
    /// RecruitSeconds to the barrack's finish_time.
    /// </summary>
    private void ShowRecruitProgressPanel(int holeId)
    {
        ProgressPanel progress = GetProgressPanel(holeId);
        if (!BarrackManager.Instance.Contain(holeId)){
            return;
        }
        Barrack barrack = BarrackManager.Instance.Get(holeId);
        if (barrack.Recruiting()){
            Texture headTexture = Resources.Load<Texture>(PathConst.ResArmyIconRoot+ArmyUtil.GetRoundIconName(barrack.cur_army_id,CampBelongType.Camp_Mine));
            progress.ShowPanel(barrack.finish_time, barrack.RecruitSeconds(), headTexture, "circle_bg");
            headTexture = null;
        }
    }

    private void HideRecruitProgressPanel(int holeId)
    {
        ProgressPanel progress = GetProgressPanel(holeId);       
        progress.HidePanel();
    }

    /// <summary>
    /// The Constructing and Upgrading branches both show the same built texture with no background,
    /// counting down OperationSeconds to finish_time; operating work that is neither shows nothing.
    /// </summary>
    private void ShowConstructionProgressPanel(int holeId)
    {
        ProgressPanel progress = GetProgressPanel(holeId);
        BuildingData buildingData = BuildingManager.Instance.Get(holeId);
        if (buildingData.IsOperating())
        {
            Texture headTexture = null;
            if (buildingData.Constructing())
            {
                headTexture = Resources.Load<Texture>(PathConst.ResMajorCityTexture + "built");
                progress.ShowPanel(buildingData.finish_time, buildingData.OperationSeconds(), headTexture, string.Empty);
            }
            else if (buildingData.Upgrading())
            {
                headTexture = Resources.Load<Texture>(PathConst.ResMajorCityTexture + "built");
                progress.ShowPanel(buildingData.finish_time, buildingData.OperationSeconds(), headTexture, string.Empty);
            }
            headTexture = null;
        }
    }


    /// <summary>
    /// This handler checks for a missing panel and then does nothing.
    /// </summary>
    private void HideConstructionProgressPanel(int holeId)
    {
        ProgressPanel progress = GetProgressPanel(holeId);
        if (progress != null)
        {
            progress.HidePanel();
        }
    }

    /// <summary>
    /// Hides only when the flag is true; the delegate type of each event decides which of the two
    /// overloads it subscribes.
    /// </summary>
    private void HideConstructionProgressPanel(int holeId,bool cancelUpgrade)
    {
        if (cancelUpgrade)
        {
            HideConstructionProgressPanel(holeId);
        }
    }
}
