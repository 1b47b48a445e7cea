/*
 * Keeps every building's upgrade tip current by refreshing all of them whenever building, research
 * or recruit work starts, ends, is sped up or is cancelled. StartListenEvent and CancelListenEvent
 * must be called in pairs. For the += events, a second StartListenEvent without a cancel adds
 * UpdateTip again, so the refresh would run twice per event.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Construction
{
    public class UpgradeTipHandle
    {
        public void StartListenEvent()
        {
            BuildingUpgrade.AfterToServer += UpdateTip;
            BuildingConstruct.AfterToServer += UpdateTip;
            BuildingFinish.AddListener(UpdateTip);
            BuildingSpeedup.AfterToServer += UpdateTip;
            BuildingCancel.AfterToServer += UpdateTip;
            ScienceSys.Instance().OnKeyanBegin += UpdateTip;
            ScienceSys.Instance().OnTushuguanBegin += UpdateTip;
            ScienceSys.Instance().OnKeyanEnd += UpdateTip;
            ScienceSys.Instance().OnTushuguanEnd += UpdateTip;
            RecruitSystem.RecruitManager.Instance.OnBeginRecruit += UpdateTip;
            RecruitSystem.RecruitManager.Instance.OnCancelRecruit += UpdateTip;
            RecruitSystem.RecruitManager.Instance.OnFinishRecruit += UpdateTip;
        }

        public void CancelListenEvent()
        {
            BuildingUpgrade.AfterToServer -= UpdateTip;
            BuildingConstruct.AfterToServer -= UpdateTip;
            BuildingFinish.RemoveListener(UpdateTip);
            BuildingSpeedup.AfterToServer -= UpdateTip;
            BuildingCancel.AfterToServer -= UpdateTip;
            ScienceSys.Instance().OnKeyanBegin -= UpdateTip;
            ScienceSys.Instance().OnTushuguanBegin -= UpdateTip;
            ScienceSys.Instance().OnKeyanEnd -= UpdateTip;
            ScienceSys.Instance().OnTushuguanEnd -= UpdateTip;
            RecruitSystem.RecruitManager.Instance.OnBeginRecruit -= UpdateTip;
            RecruitSystem.RecruitManager.Instance.OnCancelRecruit -= UpdateTip;
            RecruitSystem.RecruitManager.Instance.OnFinishRecruit -= UpdateTip;
     
        }

        /// <summary>
        /// These overloads only adapt the event signatures; the ids are ignored because every
        /// building is refreshed anyway.
        /// </summary>
        private void UpdateTip(int instanceId,bool upgrade)
        {
            UpdateTip();
        }
        private void UpdateTip(int instanceId)
        {
            UpdateTip();
        }
        /// <summary>
        /// Walks the whole list from BuildingManager and skips entries without a behavior. It casts
        /// each remaining behavior to BuildingBehavior, so every behavior present must be of that
        /// type.
        /// </summary>
        public void UpdateTip()
        {
            List<BuildingData> buildingList = BuildingManager.Instance.Get();
            for (int i = 0; i < buildingList.Count; i++)
            {
                if (buildingList[i].behavior != null)
                {
                    ((BuildingBehavior)buildingList[i].behavior).UpdateUpgradeTip();
                }
            }
        }
    }
}
