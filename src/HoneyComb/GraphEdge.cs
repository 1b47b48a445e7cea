/*
 * A directed edge between two node indices whose cost starts at 1.0; Clone copies every field
 * shallowly and keeps the runtime type.
 */
using UnityEngine;

namespace HoneyComb
{
    //--- 图边
    public class GraphEdge
    {
        protected int m_iFrom;
        protected int m_iTo;
        /// <summary>
        /// Every edge costs 1.0 until SetCost is called.
        /// </summary>
        protected double m_dCost = 1.0;

        public GraphEdge(int from, int to)
        {
            m_iFrom = from;
            m_iTo = to;
        }

        public int From()
        {
            return m_iFrom;
        }

        public int To()
        {
            return m_iTo;
        }

        public void SetFrom(int from)
        {
            m_iFrom = from;
        }

        public void SetTo(int to)
        {
            m_iTo = to;
        }

        public void SetCost(double cost)
        {
            m_dCost = cost;
        }

        /// <summary>
        /// A shallow copy of the same runtime type (a HexEdge keeps its direction).
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }//endof GraphEdge
}
