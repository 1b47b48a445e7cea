/*
 * Performs a trap buff. Play gets the trap's battle object, creating it if needed, places it at
 * ground level on the buff's hex and removes it from the battle event table. It then plays a
 * fly-off through BureBomb when disarm is enabled, or otherwise plays the 3D bomb against the
 * behavior. The handler given to Play goes both to base.Play and to the BureBomb call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class BureBuff : ITriPlayer
{
    protected BaseBehavior mBehavior;
    protected bool _disarmEnable = false;
    public BureBuff(BaseBehavior behavior, TriData buff)
        : base(buff)
    {
        mBehavior = behavior;
        _disarmEnable = false;
    }
    public override BuffType GType()
    {
        return BuffType.Perf;
    }
    public void SetDisarmEnable(bool enable)
    {
        _disarmEnable = enable;
    }
    public override void Play(OnVoidHandler handler)
    {
        base.Play(handler);
        // On one specific newbie level, the trap checker is triggered before the object is
        // handled.
        if (NewbiewLevelUtil.IsNewbiewLevel2004(PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id))
        {
            TrapCheckerHandler.Trigger(true);
        }
        BattleObject battleObject = BattleController.Instance().battleEventment.Object(_data.mID, EvtObjectType.EvtObj_Type_Bure);
        // A missing object is created from the buff's IDs, index and direction, then goes through
        // AdapterActive; an existing object with a GameObject is simply activated.
        if (battleObject == null || battleObject.obj == null)
        {
            if (battleObject == null)
            {
                battleObject = FacilityFactory.CreateTrap(_data.mID, _data.mObjID, EvtObjectType.EvtObj_Type_Bure, _data.mIdx, _data.mDir, false);
            }
            battleObject.AdapterActive(true);
        }
        else battleObject.SetActive(true);
        PlaneHexMap.HexNode node = WorldUtil.GetHexNode(_data.mIdx);
        battleObject.obj.transform.position = new Vector3(node.GetWorldPos().x, 0, node.GetWorldPos().y);
        BattleController.Instance().battleEventment.Remove(_data.mID, EvtObjectType.EvtObj_Type_Bure, false);
        if (_disarmEnable)
        {
           
            battleObject.obj.GetComponent<BureBomb>().PlayFlyOff(mBehavior, 8, handler);
        }
        else
        {
            BureBomb bomb = battleObject.obj.gameObject.GetComponent<BureBomb>();
            bomb.Play3DBomb(mBehavior,_data, 0.5f, handler);
        }
    }
}
