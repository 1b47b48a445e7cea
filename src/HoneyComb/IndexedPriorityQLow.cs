/*
 * Binary min-heap of node indices stored in a list. m_Pos maps each index back to its heap slot,
 * so a queued index is found without a search. Keys are not stored here; every comparison reads
 * m_Keys at the index. Swap is the only place that moves entries, and it keeps m_Heap and m_Pos in
 * step. insert sifts up, Pop sifts down, and ChangePriority tries both.
 */
using System.Collections.Generic;

namespace HoneyComb
{
    /// <summary>
    /// Min-priority queue of node indices. The priorities are read live from the key list the
    /// searches own, so after lowering a key the caller calls ChangePriority for that index.
    /// </summary>
    public class IndexedPriorityQLow
    {
        private IList<float> m_Keys;
        private List<int> m_Heap = new List<int>();
        // position of each index in m_Heap, -1 when not queued
        private int[] m_Pos = new int[0];

        public IndexedPriorityQLow()
        {
        }

        public IndexedPriorityQLow(IList<float> keys, int maxSize)
        {
            Init(keys, maxSize);
        }

        public void Init(IList<float> keys, int maxSize)
        {
            // The list is kept by reference, not copied, so later writes to it are seen at once.
            m_Keys = keys;
            m_Heap.Clear();
            m_Pos = new int[maxSize];
            for (int i = 0; i < maxSize; ++i)
            {
                m_Pos[i] = -1;
            }
        }

        public bool empty()
        {
            return m_Heap.Count == 0;
        }

        /// <summary>
        /// idx must be below the maxSize given to Init. It must not already be queued, because
        /// m_Pos holds one position per index.
        /// </summary>
        public void insert(int idx)
        {
            m_Heap.Add(idx);
            m_Pos[idx] = m_Heap.Count - 1;
            ReorderUpwards(m_Heap.Count - 1);
        }

        /// <summary>
        /// Removes and returns the index with the lowest key.
        /// </summary>
        public int Pop()
        {
            // Precondition: the queue is not empty, otherwise reading m_Heap[0] throws. The root
            // is swapped to the end and removed there, which keeps the list compact.
            int top = m_Heap[0];
            Swap(0, m_Heap.Count - 1);
            m_Heap.RemoveAt(m_Heap.Count - 1);
            // Reset after Swap, which had set it to the last slot; with one element Swap(0, 0)
            // changes nothing and the heap ends empty.
            m_Pos[top] = -1;
            ReorderDownwards(0);
            return top;
        }

        public void ChangePriority(int idx)
        {
            int pos = m_Pos[idx];
            if (pos < 0)
            {
                return;
            }
            ReorderUpwards(pos);
            // The position is read again because ReorderUpwards may have moved the index; at most
            // one of the two passes moves it.
            ReorderDownwards(m_Pos[idx]);
        }

        private void Swap(int a, int b)
        {
            int t = m_Heap[a];
            m_Heap[a] = m_Heap[b];
            m_Heap[b] = t;
            m_Pos[m_Heap[a]] = a;
            m_Pos[m_Heap[b]] = b;
        }

        private void ReorderUpwards(int pos)
        {
            while (pos > 0)
            {
                // Example: slot 4 has parent (4 - 1) / 2 = 1, and slot 1 has children 3 and 4.
                int parent = (pos - 1) / 2;
                // Equal keys stop the climb, so ties never swap.
                if (m_Keys[m_Heap[parent]] <= m_Keys[m_Heap[pos]])
                {
                    break;
                }
                Swap(parent, pos);
                pos = parent;
            }
        }

        private void ReorderDownwards(int pos)
        {
            while (true)
            {
                int child = pos * 2 + 1;
                if (child >= m_Heap.Count)
                {
                    break;
                }
                // The smaller child is chosen; on a tie the left child is used.
                if (child + 1 < m_Heap.Count && m_Keys[m_Heap[child + 1]] < m_Keys[m_Heap[child]])
                {
                    child++;
                }
                if (m_Keys[m_Heap[pos]] <= m_Keys[m_Heap[child]])
                {
                    break;
                }
                Swap(pos, child);
                pos = child;
            }
        }
    }//endof IndexedPriorityQLow
}
