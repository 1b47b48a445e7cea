/*
 * Finds every node reachable from one source within a cost limit by expanding ring by ring,
 * pricing edges through a caller-supplied handler and keeping only which nodes were reached and
 * their best cost. BeginSearch resets state and runs the expansion, after which GetSearchAear
 * reads the result. Each round reads the previous frontier from one dictionary while filling the
 * next one in the other.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyComb;

namespace HoneyComb
{
	//用于获取minmax的可达范围，并不会有任何路径或者花费，只有一个数量。
	public class Graph_SearchHexTree
	{

		public delegate float EdgeCostHandler(ref GraphEdge edge,ref GraphSparse sparse,float cur);
		protected event EdgeCostHandler EdgeCostEvent;		
		/// <summary>
		/// In mVisited, 0 means reached and 1 means not yet reached.
		/// </summary>
		private const int const_visited = 0;
		private const int const_unvisited = 1;
		
		// 搜索过程中访问过的所有节点
		protected List<int> mVisited = new List<int>();
		protected Dictionary<int, float> mCost = new Dictionary<int, float>();

		// 当前节点的图
		protected GraphSparse mGraph;


		// 花销限制
		protected float mLimit;
		private Dictionary<int, float> mCacheDict1=new Dictionary<int, float>();
		private Dictionary<int, float> mCacheDict2=new Dictionary<int, float>();
		private List<Dictionary<int,float>> mCacheDicts=new List<Dictionary<int, float>>();
		
		private int mCurCacheDict;
		
		protected int mSource;
		// 构造函数
		public Graph_SearchHexTree(GraphSparse graph,EdgeCostHandler func, int source, float limit)
		{
			mGraph = graph;
			EdgeCostEvent = func;
			mSource = source;			
			mLimit = limit;        
			mCacheDicts.Add(mCacheDict1);
			mCacheDicts.Add(mCacheDict2);
			mCurCacheDict=0;        
		}
		
		private Dictionary<int,float> GetTempDict()
		{
			// Alternates between the two dictionaries, so the one handed out last time stays
			// intact while SearchOnce reads it.
			mCurCacheDict=(mCurCacheDict+1)%mCacheDicts.Count;
			var dic=mCacheDicts[mCurCacheDict];
			dic.Clear();
			return dic;
		}
		
        public void BeginSearch()
        {
            Init();
            Search();            
        }

        private void Init()
        {
            mVisited.Clear();
            mCost.Clear();
            for (int i = 0; i < mGraph.NumNodes(); i++)
            {
                mVisited.Add(const_unvisited);
            }
        }

        /// <summary>
        /// Reached indices in ascending order, source included.
        /// </summary>
        public void GetSearchAear(List<int> aear)
        {
            aear.Clear();
            for (int i = 0; i < mVisited.Count; ++i)
            {
                if (mVisited[i] == const_visited)
                {
                    aear.Add(i);
                }
            }
        }
        void Search()
        {
            mVisited[mSource] = const_visited;
            mCost[mSource] = 0;
            var lastDict = GetTempDict();
            lastDict.Add(mSource, 0);
            // Example: limit 3 with unit edge costs adds rings at 1, 2 and 3; the fourth round
            // finds nothing within the limit and ends the loop.
            while (lastDict.Count != 0)                
                lastDict = SearchOnce(lastDict);
        }
		
		Dictionary<int,float> SearchOnce(Dictionary<int,float> visitedOuter) {
			
			
			Dictionary<int,float> result = GetTempDict();
			var curOuter=visitedOuter.GetEnumerator();
			
			while (curOuter.MoveNext())
			{	
				var cur=curOuter.Current.Key;
				var curCost = curOuter.Current.Value;
                var edges = mGraph.Edges(cur);
                
                for(int ed=0;ed<edges.Count;ed++)
                {
					var item = edges[ed];
					float cost = EdgeCostEvent.Invoke(ref item,ref mGraph,curCost);
					if(cost <= 0)
						continue;

					var newDist=curCost + cost;					
					// A node is claimed by the first ring that reaches it within the limit, and
					// claimed again by a longer ring that reaches it more cheaply.
					if ((mVisited[item.To()] == const_unvisited || newDist < mCost[item.To()]) && newDist <= mLimit)
					{
						if(!result.ContainsKey(item.To()))
						{
							result.Add(item.To(),newDist);
						}
						// mVisited and mCost are set together, so the mCost lookup above never
						// misses once the unvisited test fails.
						mVisited[item.To()] = const_visited;
						mCost[item.To()] = newDist;
					}
					
					// When the node is already in this round's result, the branch above lowers
					// mCost but not the stored value; this keeps them equal.
					if (newDist <= mLimit )
					{
						if(result.ContainsKey(item.To())&&newDist<result[item.To()])
							result[item.To()]=newDist;
					}
					
				}

			}
			
			return result;
		}

	}
}
