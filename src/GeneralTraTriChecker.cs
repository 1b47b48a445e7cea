/*
 * At battle start, checks the current hex of every army unit for a powder keg or a chest and
 * builds a command for it through XCommandBuilder. Trap template type 3 maps to a huge powder keg,
 * 1 to a powder keg and 2 to a chest; any other type on a keg or chest produces nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneralTraTriChecker
{
    public static void CheckOnInitStart()
    {
        Dictionary<int, ArmyUnit> lstUnit = HubDataUtil.Get_DictArmyUnits();
        Dictionary<int, ArmyUnit>.Enumerator ator = lstUnit.GetEnumerator();
        while (ator.MoveNext())
        {
            ComAttribute com = ator.Current.Value.GetAttribute<ComAttribute>();

            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(com.curPosIdx);
            PlaneHexMap.WorldPowerKeg keg = PlaneHexMap.WorldPowerKegUtil.GetPowerKeg(node);
            if (keg != null)
            {
                int ttype = Trap_Template.GetTrapType(ObjectUtil.Object2TrapTempID(keg.objID));
                if (ttype == 3)
                    XCommandBuilder.Instance().MakeTratri(com.clientID, com.curPosIdx, TrapType.HugePowderKey);
                if (ttype == 1)
                    XCommandBuilder.Instance().MakeTratri(com.clientID, com.curPosIdx, TrapType.PowderKeg);
            }

            // The chest check is independent of the keg check, so a node holding both gets two
            // commands.
            PlaneHexMap.WorldChest chest = PlaneHexMap.WorldChestUtil.GetChest(node);
            if (chest != null)
            {
                int ttype = Trap_Template.GetTrapType(ObjectUtil.Object2TrapTempID(chest.objID));
                if (ttype == 2)
                    XCommandBuilder.Instance().MakeTratri(com.clientID, com.curPosIdx, TrapType.Chest);
            }
        }
    }
}
