using HoneyComb;

namespace PlaneHexMap {
    /// <summary>
    /// Edge cost of the stepwise region walk (WorldSearch), which has no limit of its own: steps
    /// beyond RegionSearchMoveAssists.mLimit are blocked.
    /// </summary>
    public class RegionSearch {
        public static float Search(ref GraphEdge edge, ref GraphSparse sparse, float cur) {
            float cost = RegionSearchMove.Search(ref edge, ref sparse, cur);
            if (cur + cost > RegionSearchMoveAssists.mLimit) {
                return 0;
            }
            return cost;
        }
    }
}
