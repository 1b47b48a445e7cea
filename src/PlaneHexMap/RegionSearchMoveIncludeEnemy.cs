using HoneyComb;

namespace PlaneHexMap {
    /// <summary>
    /// Edge cost of the move region with the enemies it can reach: stepping onto an enemy spends
    /// all the action left, so the region stops there; own units still block.
    /// </summary>
    public class RegionSearchMoveIncludeEnemy {
        public static float Search(ref GraphEdge edge, ref GraphSparse sparse, float cur) {
            HexNode t_new = sparse.GetNode(edge.To()) as HexNode;
            int arm = WorldArmyUtil.GetArmyID(t_new);
            if (arm != 0) {
                ArmyUnit unit = HubDataUtil.Get_ArmyUnit(DataAssits.mUnitID);
                ArmyUnit army = HubDataUtil.Get_ArmyUnit(arm);
                if (unit == null || army == null) {
                    return 0;
                }
                if (unit.GetAttribute<ComAttribute>().isAI == army.GetAttribute<ComAttribute>().isAI) {
                    return 0;
                }
                return RegionSearchMoveAssists.mLimit - cur;
            }
            return HexMapAlgorithms.SearchEdge(ref edge, ref sparse, RegionSearchMoveAssists.mLimit, cur);
        }
    }
}
