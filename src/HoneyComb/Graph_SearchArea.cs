/*
 * Collects every node whose cheapest path cost from a source stays within a limit. It works in
 * rounds: each round expands a dictionary of the node slots changed in the previous round,
 * together with their costs. An edge's cost comes from the EdgeCostHandler callback. A neighbour
 * enters the next round when it is unvisited or now cheaper and its cost is within mLimit. Rounds
 * stop when a round changes nothing. With updateCost set, each round's node costs are also written
 * to the nodes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HoneyComb
{
    public class Graph_SearchArea
    {
        /// <summary>
        /// Slots marked 0 are in the area, and GetSearchAear returns them. Every slot starts at 1.
        /// </summary>
        const int const_visited = 0;
        const int const_unvisited= 1;

        public delegate float EdgeCostHandler(ref GraphEdge edge, ref GraphSparse sparse, float cur);
        protected GraphSparse mGraph;
        protected List<int> mVisited = new List<int>();
        /// <summary>
        /// Holds the best cost found for each visited slot. It has no entries for unvisited slots.
        /// </summary>
        protected Dictionary<int, float> mCost = new Dictionary<int, float>();
        protected float mLimit;
        protected int mSource;
        protected bool mUpdateCost;
        protected event EdgeCostHandler EdgeCostEvent;

        /// <summary>
        /// The whole search runs in the constructor. source must be a slot below NumNodes, since
        /// mVisited is sized from it.
        /// </summary>
        public Graph_SearchArea(GraphSparse graph, EdgeCostHandler func, int source, float limit, bool updateCost = true)
        {
            mGraph = graph;
            EdgeCostEvent += func;
            mSource = source;
            mLimit = limit;
            mUpdateCost = updateCost;
            for (int i = 0; i < mGraph.NumNodes(); ++i)
            {
                mVisited.Add(const_unvisited);
            }
            Search();
        }

        public List<int> GetSearchAear()
        {
            List<int> results = new List<int>();
            for (int i = 0; i < mVisited.Count; ++i)
            {
                if (mVisited[i] == const_visited)
                {
                    results.Add(i);
                }
            }
            return results;
        }

        /// <summary>
        /// The source starts visited at cost 0. Edge costs of 0 or less are skipped, so no path can
        /// undercut that cost, and the source never re-enters a round.
        /// </summary>
        private void Search()
        {
            mVisited[mSource] = const_visited;
            mCost[mSource] = 0f;

            Dictionary<int, float> visitedOuter = new Dictionary<int, float>();
            visitedOuter.Add(mSource, 0f);

            while (visitedOuter.Count > 0)
            {
                visitedOuter = SearchOnce(visitedOuter);
            }
        }

        /// <summary>
        /// With a limit of 3 and a chain of edges costing 1 each, the rounds go {src:0} → {A:1} →
        /// {B:2} → {C:3}. The next node would cost 4, so that round is empty and the search ends
        /// with src, A, B and C in the area.
        /// </summary>
        private Dictionary<int, float> SearchOnce(Dictionary<int, float> visitedOuter)
        {
            Dictionary<int, float> visitedOuterNext = new Dictionary<int, float>();
            foreach (KeyValuePair<int, float> visited in visitedOuter)
            {
                IList<GraphEdge> edges = mGraph.Edges(visited.Key);
                for (int i = 0; i < edges.Count; ++i)
                {
                    GraphEdge edge = edges[i];
                    float edgeCost = EdgeCostEvent(ref edge, ref mGraph, visited.Value);
                    if (edgeCost <= 0)
                        continue;
                    float cost = visited.Value + edgeCost;
                    // A node is opened again when a route needing more rounds reaches it cheaper:
                    // with A-B costing 5 and A-C-B costing 1+1, B ends with 2.
                    if ((mVisited[edge.To()] == const_unvisited || cost < mCost[edge.To()]) && cost <= mLimit)
                    {
                        if (!visitedOuterNext.ContainsKey(edge.To()))
                        {
                            visitedOuterNext.Add(edge.To(), cost);
                        }
                        mVisited[edge.To()] = const_visited;
                        mCost[edge.To()] = cost;
                    }
                    // Add is skipped when the node is already queued for the next round, so this
                    // keeps that entry at the cheapest cost reached in this round.
                    if (cost <= mLimit && visitedOuterNext.ContainsKey(edge.To()))
                    {
                        if (cost < visitedOuterNext[edge.To()])
                        {
                            visitedOuterNext[edge.To()] = cost;
                        }
                    }
                }
            }//next

            if (mUpdateCost)
            {
                foreach (KeyValuePair<int, float> visited in visitedOuterNext)
                {
                    GraphNode node = mGraph.GetNode(visited.Key);
                    node.setCost(visited.Value);
                }
                // Source is set back to 0 after the loop so that its cost stays at 0.
                GraphNode nodeSrc = mGraph.GetNode(mSource);
                nodeSrc.setCost(0);
            }
            return visitedOuterNext;
        }
    }
}
