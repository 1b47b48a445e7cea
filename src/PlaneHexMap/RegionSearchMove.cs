using HoneyComb;

namespace PlaneHexMap {
    /// <summary>
    /// Edge cost of the move region: a unit cannot step onto any occupied hex.
    /// </summary>
    public class RegionSearchMove {
        /// <summary>
        /// A return of 0 marks the step as blocked.
        /// </summary>
        public static float Search(ref GraphEdge edge, ref GraphSparse sparse, float cur) {
            HexNode t_new = sparse.GetNode(edge.To()) as HexNode;
            if (WorldArmyUtil.GetArmyID(t_new) != 0) {
                return 0;
            }
            return HexMapAlgorithms.SearchEdge(ref edge, ref sparse, RegionSearchMoveAssists.mLimit, cur);
        }
    }
}
