/*
 * Triggers a chest when a unit steps on its hex. The chest's tread value is applied to the unit's
 * life, and the ChestTriData records both that value and the amount UpdateLifeValue reports as
 * applied. The chest is then removed; an empty hex yields null.
 */
using UnityEngine;

using PlaneHexMap;
public class ChestTriDataGenerator : ITriDataGenerator {

    public TriData GeneTriData(ArmyUnit unit, PlaneHexMap.HexNode hNode) {
        ChestTriData dataT = null;
        WorldChest ch = WorldChestUtil.GetChest(hNode);

        if (ch != null) {
            int influence = Caculator.CaculateChestTreadValue(unit, ObjectUtil.Object2TrapTempID(ch.objID));
            int realInfluence = unit.UpdateLifeValue(influence);

            dataT = new ChestTriData(ch.intanceID, ch.objID, 5, 2, hNode.Index(), ch.dir);
            dataT.SetInfluence(influence);
            dataT.SetRealInfluence(realInfluence);

            WorldChestUtil.RemoveChest(hNode);
        }

        return dataT;
    }
}
