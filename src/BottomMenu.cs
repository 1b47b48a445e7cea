/*
 * Runs the battle's bottom unit bar, a set of UnitGridItem slots. On UIINITSTART it fills the
 * slots from BottomMenuData's ordered list. Selection, death, merge, command and round events then
 * update which slots are highlighted. Round swap, auto-play, pre-swap animation and battle end
 * show or hide the whole bar. OnStretchClick slides the bar up or down and flips
 * BattleUIStatus.isBottomMenuStretched. OnDestroy unregisters the handlers and asks BottomMenuData
 * to drop its cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BottomMenu : MonoBehaviour {
    
    public GameObject grids;
    public GameObject background;
    public Transform unitInfoMounter;

    void Awake()
    {
        EventManager eventSys = BattleController.Instance().eventSys;
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.UIINITSTART, GetHashCode(), OnUIInitStartEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.UNITSELECT, GetHashCode(), OnUnitSelectEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.UNITDEATH, GetHashCode(), OnUnitDeathEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.UNITMERGE, GetHashCode(), OnUnitMergeEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.COMMANDMAKESUCCESS, GetHashCode(), OnCommandMakeSuccessEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.ROUNDSWAP, GetHashCode(), OnRoundSwapeEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.AUTOPLAY_SWITCH, GetHashCode(), OnAutoPlaySwitchEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.BEFRROUNDSWAPANIMATION, GetHashCode(), OnBeforRoundSwapAnimEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.BATTLE_FINISHED, GetHashCode(), OnBattleFinished);
    }


    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
        BottomMenuData.Destroy();
    }
    #region 事件
    private void OnAutoPlaySwitchEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != BattleEvents.AUTOPLAY_SWITCH)
        {
            return;
        }

        // This only ever shows the bar; turning auto-play on does not hide it here.
        bool autoPlay = BattleController.Instance().autoPlay;

        if (!autoPlay && BattleController.Instance().isMyOperation)
            gameObject.SetActive(true);
    }
   
    
    private void OnBeforRoundSwapAnimEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != BattleEvents.BEFRROUNDSWAPANIMATION)
        {
            return;
        }
        
        // Hidden before the round-swap animation; OnRoundSwapeEvent decides whether it comes back.
        gameObject.SetActive(false);
    }

    private void OnBattleFinished(ZentafenEventArgs args) {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }
        
        if (args == null || args.eventID != BattleEvents.BATTLE_FINISHED)
        {
            return;
        }
        
        gameObject.SetActive(false);
    }

    #endregion

    public Transform GetUnitInfoMounter()
    {
        return unitInfoMounter;
    }

    public void OnStretchClick()
    {
        Vector3 pos;
        // The offset is computed from the current flag before flipping it. Stretched moves the bar
        // down by 85% of the background height, otherwise it moves up. Example: height 200 gives a
        // shift of 170.
        if (BattleUIStatus.isBottomMenuStretched)
        {
            pos = new Vector3(transform.localPosition.x, transform.localPosition.y - background.GetComponent<UIWidget>().height * 0.85f, transform.localPosition.z);
        }
        else
        {
            pos = new Vector3(transform.localPosition.x, transform.localPosition.y + background.GetComponent<UIWidget>().height * 0.85f, transform.localPosition.z);
        }

        BattleUIStatus.isBottomMenuStretched = !BattleUIStatus.isBottomMenuStretched;

        // TweenPosition.Begin starts from the current position. ResetToBeginning and PlayForward
        // restart it even if a previous tween is still running.
        TweenPosition tween = TweenPosition.Begin(this.gameObject, 0.3f, pos);
        tween.duration = 0.3f;
        tween.enabled = true;
        tween.ResetToBeginning();
        tween.PlayForward();

        //stretch时，如果grids里unit为当前行动单位，则续动画，反之关闭动画。
        ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
        UnitGridItem[] gridItems = grids.GetComponentsInChildren<UnitGridItem>();
        foreach (UnitGridItem item in gridItems)
        {             
            // After the flip, only the current unit's slot beats, and only when the bar is now
            // stretched; every other slot stops.
            if ((unit != null ) && (item.unitID == unit.GetAttribute<ComAttribute>().clientID) && BattleUIStatus.isBottomMenuStretched)
                item.Beat(true);
            else
                item.Beat(false);
        }
    }

    private void OnUIInitStartEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != BattleEvents.UIINITSTART)
            return; 

        // Init builds the list only once per battle, so a repeated UIINITSTART reuses the same
        // order.
        BottomMenuData.Init();
        
        ArmyUnit currentUnit = HubDataUtil.Get_CurArmyUnit();
        UnitGridItem[] gridItems = grids.GetComponentsInChildren<UnitGridItem>();
        List<UIFightforceData> datas = BottomMenuData.GetListDatas();

        // i walks the slots and j walks the data. When data reaches a Succor entry, j steps past
        // it. If that leaves no data, continue re-checks the same slot, which then gets unitID 0
        // and templateID -1. Example: 3 slots with data [A, B, Succor] fill A and B, and slot 3 is
        // empty.
        for (int i = 0, j = 0; i < gridItems.Length;)
        {
            int unitID = 0;
            int templateID = -1;
            bool merged = false;

            if(datas.Count > j)
            {
                UIFightforceData data = datas[j];
                if(data.mType == BelongType.Succor)
                {
                    j++;
                    if(datas.Count <= j)
                    {//超出索引退出
                        continue;
                    }
                }

                merged = data.mergedArmy != null;

                ArmyUnit own_unit = HubDataUtil.Get_ArmyUnit(data.mID);
                // A merged entry whose own unit is gone shows its merge partner's id and template
                // instead.
                if(merged && own_unit == null)
                {
                    unitID = data.mergedArmy.mID;
                    templateID = data.mergedArmy.mTempID;
                }
                else
                {
                    unitID = data.mID;
                    templateID = data.mTempID;
                }

                j++;
            }

            bool selected = (currentUnit == null) ? false : (currentUnit.GetAttribute<ComAttribute>().clientID == unitID);
            gridItems[i].InitStatus(unitID ,templateID, selected);
            i++;
        }
    }
    
    private void OnUnitSelectEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != BattleEvents.UNITSELECT)
            return; 

        bool selected = (bool)args.argumets["selected"];
        int unitid = (int)args.argumets["unitID"];
        int lastUnitId = 0;
        // lastSelectedUnitID is optional. The default 0 matches no slot, because
        // UpdateGridItemsStatus skips slots with unitID 0.
        if(args.argumets.Contains("lastSelectedUnitID"))
        {
            lastUnitId = (int)args.argumets["lastSelectedUnitID"];
        }

        UpdateGridItemsStatus(unitid, lastUnitId, selected);
    }

    private void OnUnitDeathEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != BattleEvents.UNITDEATH)
            return;

        int unitid = (int)args.argumets["unitID"];
        ArmyUnit selectedUnit = HubDataUtil.Get_CurArmyUnit();

        UnitGridItem[] gridItems = grids.GetComponentsInChildren<UnitGridItem>();
        foreach (UnitGridItem item in gridItems)
        {
            if (item.unitID == unitid)
            {
                // Only the dead unit's slot is refreshed; it stays highlighted only if that unit
                // is still the current selection.
                bool selected = (selectedUnit == null) ? false : (selectedUnit.GetAttribute<ComAttribute>().clientID == unitid);
                item.UpdateStatus(selected);
            }
        }
    }

    private void OnUnitMergeEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != BattleEvents.UNITMERGE)
            return;
        
        if (!IBtInitializer.IsNormal())
        {
            return;
        }
        
        // unitID1 is the parent and unitID2 the child. The merge is stored both ways in
        // BottomMenuData. The parent's slot is re-initialised to show the child and highlighted,
        // the child's slot is highlighted, and every other slot is cleared.
        int parentId = (int)args.argumets["unitID1"];
        int childId = (int)args.argumets["unitID2"];
        int tempId = (int)args.argumets["templateID2"];

        BottomMenuData.SetMergedData(parentId, new ObjData(childId, tempId));

        UnitGridItem[] gridItems = grids.GetComponentsInChildren<UnitGridItem>();
        foreach(UnitGridItem item in gridItems)
        {
            if(item.unitID == parentId)
            {
                item.InitStatus(childId, tempId, true);
            }
            else if (item.unitID == childId)
            {
                item.UpdateStatus(true);
            }
            else
            {
                item.UpdateStatus(false);
            }
        }

    }

    /// <summary>
    /// Works only while the bar is stretched. Slots with unitID 0 are ignored. The current unit's
    /// slot takes the selected flag, the previously selected slot is cleared, and the rest are
    /// untouched.
    /// </summary>
    private void UpdateGridItemsStatus(int currentUnitID, int lastUnitID, bool selected)
    {
        if (!BattleUIStatus.isBottomMenuStretched)
        {
            return;
        }

        UnitGridItem[] gridItems = grids.GetComponentsInChildren<UnitGridItem>();
        foreach (UnitGridItem item in gridItems)
        {
            if (item.unitID != 0) {
                if (currentUnitID == item.unitID)
                {
                    item.UpdateStatus(selected);
                }
                else if (lastUnitID == item.unitID)
                {
                    item.UpdateStatus(false);
                }
            }
        }
    }
    
    private void OnCommandMakeSuccessEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != BattleEvents.COMMANDMAKESUCCESS)
            return;

        int unitid = (int)args.argumets["unitID"];
        
        ArmyUnit currentUnit = HubDataUtil.Get_CurArmyUnit();
        // Ids of units merged into the current unit are highlighted along with the acting unit's
        // slot; every other slot is cleared.
        List<mergeforce> mergelist = (currentUnit != null) ? currentUnit.GetAttribute<FightAttribute>().lstMergeDatas : null;
        List<int> mergedIds = new List<int>();
        if (mergelist != null)
        {
            for (int i = 0; i < mergelist.Count; i++)
            {
                mergeforce data = mergelist[i];
                mergedIds.Add(data.clientID);
            }
        }
        UnitGridItem[] gridItems = grids.GetComponentsInChildren<UnitGridItem>();
        foreach (UnitGridItem item in gridItems)
        {
            if (item.unitID == unitid)
            {
                bool selected = (currentUnit == null) ? false : (currentUnit.GetAttribute<ComAttribute>().clientID == unitid);
                item.UpdateStatus(selected);
            }
            else if (mergedIds.Contains(item.unitID))
            {
                item.UpdateStatus(true);
            }
            else 
            {
                item.UpdateStatus(false);
            }
        }
    }

    private void OnRoundSwapeEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != BattleEvents.ROUNDSWAP)
            return;

        // Replays return without changing visibility.
        if (IBtInitializer.IsReport())
            return;

        // The bar shows only on the player's own turn with auto-play off, and then the current
        // unit's slot is the only one highlighted.
        bool isShow = BattleController.Instance().isMyOperation && !BattleController.Instance().autoPlay;
        gameObject.SetActive(isShow);
        if (isShow)
        {
            ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
            UnitGridItem[] gridItems = grids.GetComponentsInChildren<UnitGridItem>();
            foreach (UnitGridItem item in gridItems)
            {
                bool selected = (unit == null) ? false : (unit.GetAttribute<ComAttribute>().clientID == item.unitID);
                item.UpdateStatus(selected);
            }
        }
    }
}
