using HoneyComb;

namespace PlaneHexMap {
    /// <summary>
    /// Static inputs of PathFindDijskra: the action limit per round, the action left this round
    /// and the steps fixed before the search.
    /// </summary>
    public class PathFindDijskraAssists : DataAssits {
        public static float mLimit;
        public static float mCur;
        public static PreResearchStrategy preResearch = new PreResearchStrategy();

        public PathFindDijskraAssists() {
        }

        public static void ResetPresearchData() {
            preResearch.Clear();
        }
    }
}
