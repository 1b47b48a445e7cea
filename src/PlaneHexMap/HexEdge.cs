/*
 * A graph edge that records the hex direction it points in; its Search method returns 0 for any
 * input.
 */
using HoneyComb;

namespace PlaneHexMap {
    public class HexEdge : GraphEdge {
        public NodeEdgeDir mDir;

        public HexEdge(int from, int to, NodeEdgeDir dir) : base(from, to) {
            mDir = dir;
        }

        public double Search(ref GraphSparse sparse, double limit, double cur) {
            return 0;
        }
    }
}
