using System;
using System.Collections.Generic;
using UnityEngine;

namespace HoneyComb
{
    public class HexNeighbors
    {
        /// <summary>
        /// The six neighbour offsets, clockwise; index i is PlaneHexMap.NodeEdgeDir i. On the map
        /// plane they point at 60, 0, -60, -120, 180 and 120 degrees.
        /// </summary>
        public static readonly Vector3i[] neighbours = new Vector3i[]
        {
            new Vector3i(0, 1, -1),
            new Vector3i(1, 0, -1),
            new Vector3i(1, -1, 0),
            new Vector3i(0, -1, 1),
            new Vector3i(-1, 0, 1),
            new Vector3i(-1, 1, 0),
        };

        /// <summary>
        /// One hex of an outline and the corners (HexCorners indices) the outline passes there, in
        /// walking order.
        /// </summary>
        public class RingSegmentVertex
        {
            public Vector3i hex;
            public List<int> dir = new List<int>();

            public RingSegmentVertex(Vector3i hex)
            {
                this.hex = hex;
            }
        }

        /// <summary>
        /// Every hex whose distance from pos lies between inner and radius, both included, ring by
        /// ring from the inside.
        /// </summary>
        public static List<Vector3i> GetRange(Vector3i pos, int radius, int inner = 0)
        {
            List<Vector3i> range = new List<Vector3i>();
            for (int r = Mathf.Max(inner, 0); r <= radius; ++r)
            {
                TravelRing(pos, HexDir.Dir.Left, r, hex =>
                {
                    range.Add(hex);
                    return false;
                });
            }
            return range;
        }

        /// <summary>
        /// Visits the ring at distance radius around pos, starting radius steps out in direction
        /// dir and going round clockwise. Stops as soon as visit returns true.
        /// </summary>
        public static void TravelRing(Vector3i pos, HexDir.Dir dir, int radius, Func<Vector3i, bool> visit)
        {
            if (radius <= 0)
            {
                visit(pos);
                return;
            }
            int start = (int)dir;
            Vector3i hex = pos + neighbours[start] * radius;
            for (int side = 0; side < 6; ++side)
            {
                Vector3i step = neighbours[HexDir.Forward(start, side + 2)];
                for (int i = 0; i < radius; ++i)
                {
                    if (visit(hex))
                    {
                        return;
                    }
                    hex = hex + step;
                }
            }
        }

        /// <summary>
        /// The outer outline of a set of hexes as one closed walk: each segment is a hex on the
        /// border with the corners passed there. The walk starts at the leftmost corner.
        /// </summary>
        public static List<RingSegmentVertex> GetRingVertexs(List<Vector3i> range)
        {
            List<RingSegmentVertex> result = new List<RingSegmentVertex>();
            HashSet<Vector3i> inside = new HashSet<Vector3i>(range);
            // Border edges keyed by the corner they start from (the edge toward neighbour i runs
            // from corner i to corner i+1, clockwise round the hex).
            Dictionary<Vector3i, KeyValuePair<Vector3i, int>> edges = new Dictionary<Vector3i, KeyValuePair<Vector3i, int>>();
            Vector3i first = Vector3i.zero;
            float firstX = float.MaxValue;
            foreach (Vector3i hex in inside)
            {
                for (int i = 0; i < 6; ++i)
                {
                    if (inside.Contains(hex + neighbours[i]))
                    {
                        continue;
                    }
                    Vector3i corner = hex + HexCorners.corners[i];
                    edges[corner] = new KeyValuePair<Vector3i, int>(hex, i);
                    float x = HexCoordinates.HexToWorld(corner).x;
                    if (x < firstX)
                    {
                        firstX = x;
                        first = corner;
                    }
                }
            }
            if (edges.Count == 0)
            {
                return result;
            }
            Vector3i at = first;
            RingSegmentVertex segment = null;
            do
            {
                KeyValuePair<Vector3i, int> edge = edges[at];
                if (segment == null || segment.hex != edge.Key)
                {
                    segment = new RingSegmentVertex(edge.Key);
                    result.Add(segment);
                }
                segment.dir.Add(edge.Value);
                at = edge.Key + HexCorners.corners[HexDir.Forward(edge.Value, 1)];
            }
            while (at != first && edges.ContainsKey(at));
            return result;
        }
    }//endof HexNeighbors
}
