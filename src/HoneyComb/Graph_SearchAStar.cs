/*
 * Finds a cheapest path between two node slots of a GraphSparse. The search runs once, inside the
 * constructor. Per-node arrays of G cost, F cost, best incoming edge and frontier edge are sized
 * to NumNodes before the search. Search pops the lowest-F node from an indexed priority queue
 * built over m_FCosts, then relaxes its edges using costs supplied by the EdgeCostHandler
 * callback. If the target is reached, each node slot is given its G cost through setCost.
 * GetPathToTarget then walks the stored incoming edges back from the target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HoneyComb
{
    public class Graph_SearchAStar
    {

        //DataMember
        protected GraphSparse m_Graph;
        protected int m_iSource;
        protected int m_iTarget;
        protected bool m_bFound;

        /// <summary>
        /// G holds the summed edge cost from the source. F is what the queue orders by.
        /// </summary>
        protected IList<float> m_GCosts = new List<float>();// G(n)
        protected IList<float> m_FCosts = new List<float>();// F(n):=G(n)+H(n)
        /// <summary>
        /// Entry i holds the edge through which node i was settled, or null while i is unsettled.
        /// </summary>
        protected IList<GraphEdge> m_ShortestPathTree = new List<GraphEdge>();
        /// <summary>
        /// Entry i holds the best edge found so far into node i. A null entry means i has never
        /// been queued.
        /// </summary>
        protected IList<GraphEdge> m_SearchFrontier = new List<GraphEdge>();
        /// <summary>
        /// Receives the edge, the graph and the G cost of the node being expanded, and returns the
        /// edge cost. A value of 0 or less makes the edge impassable.
        /// </summary>
        public delegate float EdgeCostHandler(ref GraphEdge edge, ref GraphSparse sparse, float cur);
        protected event EdgeCostHandler EdgeCostEvent;

        /// <summary>
        /// The source and target must be valid slots below NumNodes, because the arrays and the
        /// queue are sized from it before Search runs.
        /// </summary>
        public Graph_SearchAStar(GraphSparse graph, EdgeCostHandler func, int source, int target)
        {
            m_Graph = graph;
            EdgeCostEvent += func;
            m_iSource = source;
            m_iTarget = target;
            for (int i = 0; i < graph.NumNodes(); i++)
            {
                m_ShortestPathTree.Add(null);
                m_SearchFrontier.Add(null);
                m_GCosts.Add(0);
                m_FCosts.Add(0);
            }
            m_bFound = Search();//to construct the SPT
            if (m_bFound == true)
            {
                // Every slot gets its G value. Nodes the search never reached keep the initial 0,
                // and the source is forced to 0.
                for (int i = 0; i < m_GCosts.Count; i++)
                {
                    GraphNode node = m_Graph.GetNode(i);
                    if (node != null)
                    {
                        if (node.Index() == m_iSource)
                        {
                            node.setCost(0);
                        }
                        else
                        {
                            node.setCost(m_GCosts[i]);
                        }
                    }
                }
            }
        }

        public bool Found()
        {
            return m_bFound;
        }

        /// <summary>
        /// Walks the From of each settled edge back to the source and prepends each node. With
        /// edges 0→2 and 2→5 and target 5, this gives [0, 2, 5]. If the target was never settled,
        /// its entry is null and the path is just [target]. A negative target gives an empty list.
        /// </summary>
        public List<int> GetPathToTarget()
        {
            List<int> path = new List<int>();
            if (m_iTarget < 0)
            {
                return path;
            }
            int nd = m_iTarget;
            path.Insert(0, nd);
            while ((nd != m_iSource) && (m_ShortestPathTree[nd] != null))
            {
                nd = m_ShortestPathTree[nd].From();
                path.Insert(0, nd);
            }
            return path;
        }
        /// <summary>
        /// Returns the G cost of the target, which stays 0 if the target was never reached.
        /// </summary>
        public float GetCostToTarget()
        {
            return m_GCosts[m_iTarget];
        }
        public float GetCostToTarget(int index)
        {
            return m_GCosts[index];
        }

        public delegate float ManhattanHandler(GraphNode gnFrom, GraphNode gnTo);
        protected event ManhattanHandler ManhattanEvent;
        bool Search()
        {
            // The queue is handed m_FCosts, and each node's F value is written before that node is
            // inserted or reprioritised.
            IndexedPriorityQLow pq = new IndexedPriorityQLow(m_FCosts, m_Graph.NumNodes());
            GraphNode gnTarget = m_Graph.GetNode(m_iTarget);
            //1.insert start node first
            pq.insert(m_iSource);
            while (!pq.empty())
            {
                //2.pop the min-cost node out first, named as m_iNextClosestNode
                int nextClosestNode = pq.Pop();
                //3.move to SPT, but not add edge yet
                m_ShortestPathTree[nextClosestNode] = m_SearchFrontier[nextClosestNode];
                //4.if target node is the same as current node, then done!
                if (m_iTarget == nextClosestNode)
                {
                    return true;
                }
                //5.get edges linked to m_iNextClosestNode, add edge to SPT
                IList<GraphEdge> edges = m_Graph.Edges(nextClosestNode);
                for (int i = 0; i < edges.Count; i++)
                {
                    GraphEdge edge = edges[i];
                    GraphNode childNode = m_Graph.GetNode(edge.To());
                    // The heuristic term is 0, so F equals G and nodes come out in order of G cost
                    // alone.
                    float HCost = 0;

                    float edgeCost = EdgeCostEvent(ref edge, ref m_Graph, m_GCosts[nextClosestNode]);
                    if (edgeCost <= 0)
                        continue;
                    float GCost = m_GCosts[nextClosestNode] + edgeCost;
                    // A node seen for the first time is queued with its new costs.
                    if (m_SearchFrontier[edge.To()] == null)
                    {
                        m_FCosts[edge.To()] = GCost + HCost;
                        m_GCosts[edge.To()] = GCost;
                        pq.insert(edge.To());
                        m_SearchFrontier[edge.To()] = edge;
                    }
                    else if (GCost < m_GCosts[edge.To()] && m_ShortestPathTree[edge.To()] == null)
                    {
                        m_FCosts[edge.To()] = GCost + HCost;
                        m_GCosts[edge.To()] = GCost;
                        pq.ChangePriority(edge.To());
                        m_SearchFrontier[edge.To()] = edge;
                    }
                }//next edge       

            }//end while
            // The queue emptied without popping the target, so no path exists over positive-cost
            // edges.
            return false;
        }

        /// <summary>
        /// Returns 1 when either node is not a PlaneHexMap.HexNode. Otherwise it returns the
        /// cube-coordinate Manhattan distance, for example 2 between (0,0,0) and (1,-1,0).
        /// </summary>
        public static float HexAStarManhattan(GraphNode gnFrom, GraphNode gnTo)
        {
            PlaneHexMap.HexNode hex_node_from = gnFrom as PlaneHexMap.HexNode;
            PlaneHexMap.HexNode hex_node_to = gnTo as PlaneHexMap.HexNode;
            if (hex_node_from == null || hex_node_to == null)
                return 1;
            return HexDistances.DistanceManhattan(hex_node_from.position, hex_node_to.position);
        }


    }
}  
