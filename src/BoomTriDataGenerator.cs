/*
 * Fires a powder keg when a unit enters its hex. If a keg sits on the node, its trap damage is
 * applied to the unit and recorded in a BureTriData, and the keg is removed. A unit killed by it
 * is cleared from the node, loses its sight and is counted as a death. With no keg, nothing
 * changes and null is returned.
 */
using UnityEngine;

public class BoomTriDataGenerator : ITriDataGenerator
{
    public TriData GeneTriData(ArmyUnit unit, PlaneHexMap.HexNode hNode)
    {
        BureTriData triD = null;
        PlaneHexMap.WorldPowerKeg bure = PlaneHexMap.WorldPowerKegUtil.GetPowerKeg(hNode);   
        
        if(bure != null)
        {
            ComAttribute uca = unit.GetAttribute<ComAttribute>();
            FightAttribute ufa = unit.GetAttribute<FightAttribute>();

            int trapTempID = ObjectUtil.Object2TrapTempID(bure.objID);
            int influence = Caculator.CaculateSnareValue(uca, ufa, trapTempID);

            unit.UpdateLifeValue(influence);

            triD = new BureTriData(bure.intanceID, bure.objID, 5, 
                                        (int)TrapUtil.GetType(trapTempID),
                                        hNode.Index(), bure.dir);
            triD.SetInfluence(influence);
            triD.SetRealInfluence(influence);
            // The huge-power step runs only when the unit cannot disarm.
            if (!ufa.IsDistarmEnable())
                triD.CaculateHugePower(uca.clientID);
            
            PlaneHexMap.WorldPowerKegUtil.RemovePowerKeg(hNode);

            if (unit.IsDestroied())
            {
                //从map-hexNode中解除正在被刷新的格子
                HubDataUtil.SetArmyUnitInHexNode(0, hNode.Index());
                ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(uca, ufa, ufa.curVision, false);

                //武将死亡，为战场报表数据统计模块，添加统计数据
                BattleReport.Instance().AddDeathforceData(unit);
            }

            // Counted whenever a keg fired, whether or not the unit died.
            BattleStatisticalCounter.Instance().TrapBoomCount();
        }

        return triD;
    }
}
