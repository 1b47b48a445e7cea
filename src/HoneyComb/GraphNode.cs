/*
 * A graph node identified by an integer index, with a float cost slot that searches write and read
 * through setCost and cost.
 */
using UnityEngine;

namespace HoneyComb
{
    //--- 图节点
    public class GraphNode
    {
        protected int m_iIndex;
        // Written by the searches: the path cost from their source.
        protected float m_fCost;

        public GraphNode(int idx)
        {
            m_iIndex = idx;
        }

        public int Index()
        {
            return m_iIndex;
        }

        public void SetIndex(int idx)
        {
            m_iIndex = idx;
        }

        public bool isValid()
        {
            // Validity depends only on the index, so SetIndex can turn a node invalid or valid
            // again.
            return m_iIndex != NodeTypeEnum.invalid_node_index;
        }

        public float cost()
        {
            return m_fCost;
        }

        public void setCost(float cost)
        {
            m_fCost = cost;
        }
    }//endof GraphNode
}
