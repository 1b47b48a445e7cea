/*
 * A sparse graph of hex cells with two lookups over a cell's edges. GetNeighborNodes lists the
 * node at the far end of each edge, and GetHexEdge returns the first HexEdge pointing in the given
 * direction, or null. An end node that is not a HexNode comes back as a null entry.
 */
using System.Collections.Generic;
using HoneyComb;

namespace PlaneHexMap {
    public class HexGraphSparse : GraphSparse {

        public HexGraphSparse() : base(true) {
        }

        public List<HexNode> GetNeighborNodes(int idx) {
            List<HexNode> nodes = new List<HexNode>();
            IList<GraphEdge> edges = GetEdgesToNode(idx);
            for (int i = 0; i < edges.Count; ++i) {
                GraphEdge edge = edges[i];
                nodes.Add(GetNode(edge.To()) as HexNode);
            }
            return nodes;
        }

        public HexEdge GetHexEdge(int idx, NodeEdgeDir dir) {
            IList<GraphEdge> edges = GetEdgesToNode(idx);
            for (int i = 0; i < edges.Count; ++i) {
                GraphEdge edge = edges[i];
                HexEdge hexEdge = edge as HexEdge;
                if (hexEdge != null && hexEdge.mDir == dir) {
                    return hexEdge;
                }
            }
            return null;
        }
    }
}
