/*
 * Runs a Dijkstra search from one source node over a GraphSparse, pricing each edge through a
 * caller-supplied handler, and keeps per-node costs and a shortest-path tree of edges.
 * Search(source, limit, cur) resets the per-node lists, runs the priority-queue loop, then writes
 * the costs back onto the graph nodes; the path and cost queries read what that call left behind.
 * Before relaxing a node, its edges are reordered by the terrain of their end nodes, which settles
 * ties between equal-cost routes.
 */
using UnityEngine;
using System.Runtime.InteropServices;//DllImport
using System;//IntPtr
using System.Collections;
using System.Collections.Generic;
using HoneyComb;

namespace HoneyComb
{
	//用于搜索最近目标，或者指定范围目标的搜索，会记录cost和path，由于有权值，因此不建议用于判断M：N是否有阻塞路径。
	//另外一个潜在的未被挖掘的问题是，这个算法生成的Tree，无法避免 A B1 B2 C 中B类点选择性失败，因为只要选择了B1，C就处在较大的权值里面，而无法遍历到，而实际上B2，是有可能比B1距离C更近的

    public class Graph_SearchDijskra
    {
        public enum SearchMode
        {
            Once,
            Loop
        }

        /// <summary>
        /// Gets the cost of crossing the edge, given the cost already reached at its start; zero or
        /// less makes the search ignore the edge.
        /// </summary>
        public delegate float EdgeCostHandler(ref GraphEdge edge, ref GraphSparse sparse,float cur);
        private event EdgeCostHandler EdgeCostEvent;

        private GraphSparse m_Graph;
        IndexedPriorityQLow pq = new IndexedPriorityQLow();
        // 路径消耗值列表
        private IList<float> m_GCosts = new List<float>();
        /// <summary>
        /// Queue priorities; with no heuristic added they always equal m_GCosts.
        /// </summary>
        private IList<float> m_FCosts = new List<float>();
        // 最优路径表（表中存储节点索引）
        private IList<GraphEdge> m_ShortestPathTree = new List<GraphEdge>();
        // 搜索先前表（表存储节点索引）
        private IList<GraphEdge> m_SearchFrontier = new List<GraphEdge>();

        protected int m_iSource;
        private float fLimit;
        private float fCur;
        
        /// <summary>
        /// In Once mode a node is not reached through any route costing more than the cur passed to
        /// Search; Loop has no such cap.
        /// </summary>
        public SearchMode searchMode = SearchMode.Loop;

		//temp list
		private BetterList<GraphEdge> temp = new BetterList<GraphEdge> ();

        public Graph_SearchDijskra(GraphSparse graph, EdgeCostHandler func, SearchMode mode = SearchMode.Loop)
        {
            searchMode = mode;
            m_Graph = graph;
            EdgeCostEvent = func;
        }

        public void Search(int source,float limit,float cur)
        {
            m_iSource = source;
            fLimit = limit;
            fCur = cur;
            m_ShortestPathTree.Clear();
            m_SearchFrontier.Clear();
            m_GCosts.Clear();
            m_FCosts.Clear();
            // One slot per node, so Search() can index by node index; a null tree or frontier
            // entry means not yet reached.
            for (int i = 0; i < m_Graph.NumNodes(); ++i)
            {
                m_ShortestPathTree.Add(null);
                m_SearchFrontier.Add(null);
                m_GCosts.Add(0);
                m_FCosts.Add(0);

                GraphNode node = m_Graph.GetNode(i);
                node.setCost(0);
            }
            Search();

            // Unreached nodes keep the zero set above, as the source does.
            for (int i = 0; i < m_GCosts.Count; ++i)
            {
                GraphNode node = m_Graph.GetNode(i);
                if (node != null)
                {
                    if (node.Index() == m_iSource)
                        node.setCost(0);
                    else
                        node.setCost(m_GCosts[i]);
                }
            }
        }
        /// <summary>
        /// Prepends each parent edge's From() node. Example: tree edges 1-&gt;3 and 0-&gt;1 with
        /// source 0 give [0, 1, 3]; an unreached target gives only itself.
        /// </summary>
        public List<int> GetPathToTarget(int iTarget)
        {
            List<int> pathNodes = new List<int>();
            int target = iTarget;
            pathNodes.Insert(0, target);
            while (target != m_iSource && m_ShortestPathTree[target] != null)
            {   
                target = m_ShortestPathTree[target].From();
                pathNodes.Insert(0, target);               
            }
            
            return pathNodes;
        }
        /// <summary>
        /// Returns the farthest path node whose cost fits the budget and that the filter does not
        /// reject (true means skip); -1 on an empty path or no match.
        /// </summary>
        public int GetTarget(List<int> path,float cost,OnBoolHandler<int> filter)
        {
            if (path.Count == 0)
                return -1;
            
            for (int i = path.Count-1; i >= 0; i --)
            {
                var absId = path[i];
				if(cost >= GetCostToTarget(absId))
				{
					if (filter != null && filter(absId))
						continue;
					return absId;
				}
            }         
            
            return -1;
        }
        public bool HasPathToTarget(int iTarget)
        {
            // The source has no tree edge, so this is false for it too.
            return (m_ShortestPathTree[iTarget] != null);
        }
        public float GetCostToTarget(int index)
        {
            return m_GCosts[index];
        }
        public float GetGCostToTarget(int index)
        {
            return m_GCosts[index];
        }
        public float GetFCostToTarget(int index)
        {
            return m_FCosts[index];
        }

		//temporal use
		private void SortEdge(IList<GraphEdge> edges){
			// Writes the sorted order back into the same list object passed in.
			temp.Clear ();
			for (int i = 0; i < edges.Count; i++) {
					temp.Add(edges[i]);
			}		
			temp.Sort (SortGraphEdges);

			for (int i = 0; i < edges.Count; i++) {
				edges[i]=temp[i];
			}
		}

		//temporal use
		private int SortGraphEdges(GraphEdge a,GraphEdge b){
            // Ranks a after b when a ends in swamp or forest and b in neither, or a in swamp and b
            // in forest; all other pairs compare equal.
            PlaneHexMap.HexNode node1 = m_Graph.GetNode(a.To()) as PlaneHexMap.HexNode;
            PlaneHexMap.HexNode node2 = m_Graph.GetNode(b.To()) as PlaneHexMap.HexNode;

			terrain_type type1 = node1.terrainType ();
			terrain_type type2 = node2.terrainType ();
			
			if((type1 == terrain_type.SWAMP || type1 == terrain_type.FOREST) )
			{
				if(type2 != terrain_type.SWAMP && type2 != terrain_type.FOREST)
					return 1;
				if(type1 == terrain_type.SWAMP && type2 == terrain_type.FOREST)
					return 1;
			}
			return 0;
		}

        private void Search()
        {
            pq.Init(m_FCosts, m_Graph.NumNodes());
            pq.insert(m_iSource);
            while (!pq.empty())
            {
                int nextClosestNode = pq.Pop();
                // Popping settles the node; the source's tree entry stays null.
                m_ShortestPathTree[nextClosestNode] = m_SearchFrontier[nextClosestNode];
                // 当前节点所有连接的slot
                IList<GraphEdge> edges = m_Graph.Edges(nextClosestNode);
				// Relaxation below replaces only on a strictly lower cost, so among equal-cost
				// routes the first edge seen wins; sorting puts swamp and forest last.
				SortEdge(edges);
                // 遍历当前节点所有还没被访问过的连接节点边
                for (int i = 0; i < edges.Count; ++i)
                {
                    GraphEdge edge = edges[i];
                    if (edge.To() == m_iSource)
                        continue;

                    float cost = EdgeCostEvent.Invoke(ref edge, ref  m_Graph,m_GCosts[nextClosestNode]);
                    if (cost <= 0)
                        continue;
					
                    float hCost = 0;
                    float newCost = m_GCosts[nextClosestNode] + cost;
                    // Example: fCur 4, node cost 3, edge cost 2 gives 5, so Once mode skips it.
                    if(searchMode == SearchMode.Once && newCost > fCur)
                        continue;

                    // 下个节点没有被访问过
                    if (m_SearchFrontier[edge.To()] == null)
                    {
                        m_FCosts[edge.To()] = newCost + hCost;
                        m_GCosts[edge.To()] = newCost;
                        pq.insert(edge.To());
                        m_SearchFrontier[edge.To()] = edge;
                    }
                    // 下个节点没有访问, 且已算过路径
                    // 有比原连接节点更短的路径
                    else if (newCost < m_GCosts[edge.To()] && m_ShortestPathTree[edge.To()] == null)
                    {
                        // Only unsettled nodes are relaxed. Example: edges 0->1 cost 2, 0->2 cost
                        // 5, 1->2 cost 1; popping 1 lowers node 2 from 5 to 3 via 1->2.
                        m_FCosts[edge.To()] = newCost + hCost;
                        m_GCosts[edge.To()] = newCost;
                        pq.ChangePriority(edge.To());
                        m_SearchFrontier[edge.To()] = edge;
                    }
                }
            }
        }
    }
}
