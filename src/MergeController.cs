/*
 * Tracks which adjacent units a given unit can merge with. SetNeighborforMergeArmys scans the hex
 * neighbours of the unit's position and fills a list with eligible units. IsMatchforMerge,
 * ShowNeighborforMergeArmys and HideNeighborforMergeArmys read that list, so they reflect the last
 * scan. A unit that already holds merge data, or has no action value left, neither collects
 * candidates nor counts as a match.
 */
using UnityEngine;
using System.Collections.Generic;
using PlaneHexMap;

/*******************************************/
//
//       2015.12.3
//
// 单位合并封装控制:主要封装单位合并具体逻辑
//
/******************************************/

public class MergeController
{
    protected BaseBehavior mBehavior;
    protected List<BaseBehavior> mlstNeighborforMergeArmys = new List<BaseBehavior>();
    public MergeController(BaseBehavior behavior)
    {
        mBehavior = behavior;
    }

    public bool HasNeighborforMerge()
    {
        return mlstNeighborforMergeArmys.Count > 0;
    }

    /// <summary>
    /// A unit counts as merged as soon as its FightAttribute holds any merge data entry.
    /// </summary>
    public bool IsMerged()
    {
        if (mBehavior.GetAttribute<FightAttribute>().lstMergeDatas.Count > 0)
            return true;
        else
            return false;
    }

    public bool IsMatchforMerge(BaseBehavior behavior)
    {
        return IsMatchforMerge() && mlstNeighborforMergeArmys.Contains(behavior);
    }

    public bool IsMatchforMerge()
    {
        // Merged state and action value are checked again here because they can change after the
        // list was built.
        bool isMerge = !IsMerged()
                    && mlstNeighborforMergeArmys.Count > 0
                    && mBehavior.GetAttribute<FightAttribute>().curActionVal > 0;
        //投石车在瞄准之外也不能合并
        if (mBehavior is BallisaBehavior)
        {
            // A BallisaBehavior whose ballisa is aiming cannot merge either.
            BallisaBehavior b = mBehavior as BallisaBehavior;
            isMerge = isMerge && !b.ballisa.isAiming;
        }
        return isMerge;
    }

    //设置该单位附近可进行合并的单位列表
    public void SetNeighborforMergeArmys()
    { 
        // Clearing first means an early return below leaves an empty list, and no candidate from
        // an earlier scan survives.
        mlstNeighborforMergeArmys.Clear();

        ComAttribute comAttr = mBehavior.GetAttribute<ComAttribute>();

        // The merge tactic must be available to this unit's side; the flag passed is true for
        // player units.
        if (!BattlePrevData.ContainsTactics((int)SuTackType.Merge, !comAttr.isAI))
            return;

        //没有被合并且当前游荡时间>0
        if (!IsMerged() && mBehavior.GetAttribute<FightAttribute>().curActionVal > 0)
        {
            HexNode node = WorldUtil.GetHexNode(mBehavior.GetAttribute<ComAttribute>().curPosIdx);
            List<HexNode> lstNeighbors = WorldUtil.GetNeighborNodes(node.Index());
            for (int i = 0; i < lstNeighbors.Count; i++)
            {
                //临侧的单位
                HexNode neighnoeNode = lstNeighbors[i];
                ArmyUnit armyUnit = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(neighnoeNode));
                // armyUnit.behavior is dereferenced here, so every unit on the map must already
                // have its behavior assigned, as AddMonoBehavior does when it spawns it.
                if (armyUnit != null && !armyUnit.IsDestroied() && !armyUnit.behavior.GetMergeCtrl().IsMerged())
                {
                    ComAttribute neighbpor_comAttr = armyUnit.behavior.GetAttribute<ComAttribute>();
                    FightAttribute neighbor_ftAttr = armyUnit.behavior.GetAttribute<FightAttribute>();
                    //不能跟援军合并 && 不能跟自己的ID相同合并 && 阵营相同 && 单位模板相同
                    if (!neighbor_ftAttr.isSuccorUnit
                        && neighbpor_comAttr.clientID != comAttr.clientID
                        && neighbpor_comAttr.isAI == comAttr.isAI
                        && neighbpor_comAttr.tempID == comAttr.tempID)
                    {
                        mlstNeighborforMergeArmys.Add(armyUnit.behavior);
                    }
                }
            }
        }
    }

    //将临近单位都黄了
    public void ShowNeighborforMergeArmys()
    {
        for (int i = 0; i < mlstNeighborforMergeArmys.Count; i++)
        {
            BaseBehavior behavior = mlstNeighborforMergeArmys[i];
            behavior.adapter.ShowMergeTip(true);
        }
    }

    /// <summary>
    /// Only reaches behaviors still in the list, so it must run before a new scan clears it, or
    /// earlier tips stay shown.
    /// </summary>
    public void HideNeighborforMergeArmys()
    {
        for (int i = 0; i < mlstNeighborforMergeArmys.Count; i++)
        {
            BaseBehavior behavior = mlstNeighborforMergeArmys[i];
            behavior.adapter.ShowMergeTip(false);
        }
    }
}
