/*
 * Keeps a graph as two lists indexed by node slot: m_Nodes holds the nodes and m_Edges holds, for
 * each slot, the edges stored under it. A removed node stays in its slot with its index set to
 * NodeTypeEnum.invalid_node_index, so slot numbers never shift. In an undirected graph, AddEdge
 * also stores a reversed copy under the other endpoint. RemoveNode and RemoveEdge undo these
 * entries. Edge validity checks read the index stored on the node, so node removal must go through
 * RemoveNode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HoneyComb
{
    //--- 图类
    public class GraphSparse
    {
        //DataMember
        private bool m_bDigraph;
        /// <summary>
        /// Grows only when AddNode appends and goes back to 0 in Clear, so it stays equal to
        /// m_Nodes.Count.
        /// </summary>
        private int m_iNextNodeIndex;
        protected IList<GraphNode> m_Nodes = new List<GraphNode>();
        /// <summary>
        /// One edge list is added for every appended node, so m_Edges[i] always exists for each
        /// slot i in m_Nodes.
        /// </summary>
        protected IList<IList<GraphEdge>> m_Edges = new List<IList<GraphEdge>>();

        public GraphSparse(bool digraph)
        {
            m_iNextNodeIndex = 0;
            m_bDigraph = digraph;
        }

        public IEnumerable<GraphNode> Nodes
        {
            get
            {
                foreach (GraphNode node in m_Nodes)
                    if (node.isValid())
                        yield return node;
            }
        }
        /// <summary>
        /// Returns the slot as stored, including removed nodes whose index is -1.
        /// </summary>
        public GraphNode GetNode(int idx)// using for search result to set cost
        {
            return m_Nodes[idx];
        }
        /// <summary>
        /// Returns the first edge stored under from that leads to to, or null. Endpoint validity is
        /// not checked.
        /// </summary>
        public GraphEdge GetEdge(int from, int to)
        {
            IList<GraphEdge> edges = m_Edges[from];
            foreach(GraphEdge edge in edges)
            {
                if (edge.To() == to)
                    return edge;
            }
            return null;
        }
        public int GetNextFreeNodeIndex()
        {
            return m_iNextNodeIndex;
        }


        //--- util
        bool UniqueEdge(int from, int to)
        {
            IList<GraphEdge> edges = m_Edges[from];
            foreach (GraphEdge edge in edges)
            {
                if (edge.To() == to)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// j advances only when an edge is kept, because RemoveAt shifts the next edge into
        /// position j.
        /// </summary>
        void CullInvalidEdges()// delete the edges whose from or to are invalid nodes.
        {
            for (int i = 0; i < m_Edges.Count; ++i)
            {
                IList<GraphEdge> edges = m_Edges[i];
                int j = 0;
                while (j < edges.Count)
                {
                    if (m_Nodes[edges[j].To()].Index() == (int)NodeTypeEnum.invalid_node_index ||
                          m_Nodes[edges[j].From()].Index() == (int)NodeTypeEnum.invalid_node_index)
                    {
                        edges.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
            }
        }
        //------------------------InterFace---------------------------------------------
        public int AddNode(GraphNode node)// node also has a index.but not same with AddNode's return
        {
            if (node.Index() < m_Nodes.Count)
            {
                m_Nodes[node.Index()] = node;
                return m_iNextNodeIndex;
            }
            else
            {
                m_Nodes.Add(node);
                m_Edges.Add(new List<GraphEdge>());
                return m_iNextNodeIndex++;
            }
        }
        /// <summary>
        /// The slot is kept but marked invalid. In an undirected graph, each list holds at most one
        /// edge to node, so the scan stops at the first match, and the node's own edge list is
        /// emptied. In a digraph, edges into node can sit in any list, so every list is culled.
        /// </summary>
        public void RemoveNode(int node)
        {
            m_Nodes[node].SetIndex(NodeTypeEnum.invalid_node_index);
            if (!m_bDigraph)
            {
                for (int i = 0; i < m_Edges.Count; ++i)
                {
                    IList<GraphEdge> edges = m_Edges[i];
                    for (int j = 0; j < edges.Count; ++j)
                    {
                        if (edges[j].To() == node)
                        {
                            edges.RemoveAt(j);
                            break;
                        }
                    }
                }
                m_Edges[node].Clear();
            }
            else//digraph
            {
                CullInvalidEdges();
            }
        }
        /// <summary>
        /// Nothing is stored if either endpoint is removed. In an undirected graph, a cloned edge
        /// with From and To swapped is stored under edge.To(), so either endpoint finds it through
        /// Edges().
        /// </summary>
        public void AddEdge(GraphEdge edge)
        {
            if (m_Nodes[edge.To()].Index() != (int)NodeTypeEnum.invalid_node_index &&
                m_Nodes[edge.From()].Index() != (int)NodeTypeEnum.invalid_node_index)
            {
                if (UniqueEdge(edge.From(), edge.To()))
                {
                    m_Edges[edge.From()].Add(edge);
                }
                if (!m_bDigraph && UniqueEdge(edge.To(), edge.From()))
                {
                    GraphEdge newEdge = edge.Clone() as GraphEdge;
                    newEdge.SetFrom(edge.To());
                    newEdge.SetTo(edge.From());
                    m_Edges[edge.To()].Add(newEdge);
                }
            }
        }
        /// <summary>
        /// In an undirected graph, the reversed copy under to is removed first. Then the first edge
        /// from from to to is removed. A missing edge is ignored.
        /// </summary>
        public void RemoveEdge(int from, int to)
        {
            if (!m_bDigraph)
            {
                IList<GraphEdge> edges = m_Edges[to];
                for (int i = 0; i < edges.Count; ++i)
                {
                    if (edges[i].To() == from)
                    {
                        edges.RemoveAt(i);
                        break;
                    }
                }
            }
            IList<GraphEdge> firstEdges = m_Edges[from];
            for (int j = 0; j < firstEdges.Count; ++j)
            {
                if (firstEdges[j].To() == to)
                {
                    firstEdges.RemoveAt(j);
                    break;
                }
            }
        }
        /// <summary>
        /// Only the first from-to edge is changed. In an undirected graph, the reversed copy keeps
        /// its old cost.
        /// </summary>
        public void SetEdgeCost(int from, int to, double cost)
        {
            IList<GraphEdge> edges = m_Edges[from];
            for (int i = 0; i < edges.Count; ++i)
            {
                GraphEdge edge = edges[i];
                if (edge.To() == to)
                {
                    edge.SetCost(cost);
                    return;
                }
            }
        }
        /// <summary>
        /// Lists the edges stored under slot idx, whose From is idx for edges added through
        /// AddEdge.
        /// </summary>
        public IList<GraphEdge> Edges(int idx)
        {
            return m_Edges[idx];
        }
        /// <summary>
        /// Counts every slot, including removed nodes.
        /// </summary>
        public int NumNodes()
        {
            return m_Nodes.Count;
        }
        /// <summary>
        /// Counts slots whose stored index is not -1.
        /// </summary>
        public int NumActiveNodes()
        {
            int total = 0;
            foreach (GraphNode node in m_Nodes)
            {
                if (node.Index() != (int)NodeTypeEnum.invalid_node_index)
                {
                    ++total;
                }
            }
            return total;
        }
        public int NumEdges()
        {
            int total = 0;
            foreach (IList<GraphEdge> edges in m_Edges)
            {
                total += edges.Count;
            }
            return total;
        }
        public bool isDigraph()
        {
            return m_bDigraph;
        }
        public bool isEmpty()
        {
            return (m_Nodes.Count == 0);
        }
        /// <summary>
        /// Returns false for an index past the last slot or for a removed node.
        /// </summary>
        public bool isNodePresent(int nd)
        {
            if ((nd >= m_Nodes.Count) || (m_Nodes[nd].Index() == (int)NodeTypeEnum.invalid_node_index))
                return false;
            else return true;
        }
        public bool isEdgePresent(int from, int to)
        {
            if (isNodePresent(from) && isNodePresent(to))
            {
                IList<GraphEdge> edges = m_Edges[from];
                foreach (GraphEdge edge in edges)
                {
                    if (edge.To() == to)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Also resets the slot counter, so the next appended node gets slot 0 again.
        /// </summary>
        public void Clear()
        {
            m_iNextNodeIndex = 0;
            m_Nodes.Clear();
            m_Edges.Clear();
        }
        /// <summary>
        /// Keeps all nodes and their empty edge lists, so slots stay valid for later AddEdge calls.
        /// </summary>
        public void RemoveEdges()
        {
            foreach (IList<GraphEdge> edges in m_Edges)
            {
                edges.Clear();
            }
        }
        /// <summary>
        /// Returns the same list as Edges(idx): the edges stored under idx, not the edges pointing
        /// at it.
        /// </summary>
        public IList<GraphEdge> GetEdgesToNode(int idx)
        {
            return m_Edges[idx];
        }

    }//endof GraphSparse
}
