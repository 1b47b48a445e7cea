/*
 * Holds static target, limit and current values, and testObstacle starting at -1, next to the
 * inherited DataAssits statics.
 */
using HoneyComb;

namespace PlaneHexMap {
    public class PathFindAStarAssists : DataAssits {
        public static int mTarget;
        public static float mLimit;
        public static float mCur;


        public PathFindAStarAssists() {
        }

        public static float testObstacle = -1;
    }
}
