using HoneyComb;

namespace PlaneHexMap {
    /// <summary>
    /// The action a unit may spend, for the move region searches.
    /// </summary>
    public class RegionSearchMoveAssists : DataAssits {
        public static float mLimit;

        public RegionSearchMoveAssists() {
        }
    }
}
