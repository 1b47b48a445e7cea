/*
 * Floods outward over a sparse graph from one source, spread across frames as a coroutine task on
 * BattleManager. Init sizes the visited list to the graph's node count, stores the edge-cost
 * callback and starts the task. Each step expands the current frontier held in SearchOnceOuter,
 * fires SearchOnceEvent so listeners can read the new frontier, then waits waitSeconds. Edges with
 * a cost of 0 or less are not crossed and each node joins the frontier once, so the flood ends
 * when a step finds no new nodes.
 */
using System.Collections;
using System.Collections.Generic;
using HoneyComb;
using PlaneHexMap;
using UnityEngine;

// 路径寻找算法
public class WorldSearch : Singleton<WorldSearch>
{
    /// <summary>
    /// Visited is 0 and unvisited is 1. GetSearchAear collects the indices equal to const_visited.
    /// </summary>
    const int const_visited = 0;
    const int const_unvisited = 1;
    
    public OnVoidHandler SearchOnceEvent;
    protected GraphSparse mGraph;
    protected int mSource;
    protected List<int> mVisited = new List<int>();
    public Dictionary<int, float> SearchOnceOuter;
    private Task searchTask;
    public float waitSeconds=0.08f;
    
    public void Init( GraphSparse graph, EdgeCostHandler func, int source)
    {
        mGraph = graph;
        EdgeCostEvent = func;
        mSource = source;

        mVisited.Clear();
        for (int i = 0; i < mGraph.NumNodes(); i++)
            mVisited.Add(const_unvisited);
        
        Search();
    }
    
    public void Search()
    {
        // Each call creates a new task, and StopSearch stops only the most recently stored one.
        searchTask = new Task(BattleManager.Instance(), _Search(), false, true);
    }

    public void StopSearch()
    {
        if(searchTask!=null)
        {
            searchTask.Stop();
        }
    }

    public List<int> GetSearchAear()
    {
        List<int> result=new List<int>();
        for (int i = 0; i < mVisited.Count; i++)
        {
            if(mVisited[i]==const_visited)
            {
                result.Add(i);
            }
        }
        return result;
    }
    
    IEnumerator _Search()
    {
        // The source is marked first so that edges leading back to it never add it again.
        mVisited[mSource] = const_visited;

        Dictionary<int, float> visitedOuter = new Dictionary<int, float>();
        visitedOuter.Add(mSource, 0);
        
        SearchOnceOuter=new Dictionary<int, float>();
        SearchOnceOuter [mSource] = 0;
        if (SearchOnceEvent != null)
        {
            SearchOnceEvent();
        }
        yield return new WaitForSeconds (waitSeconds);
        
        // The loop ends when SearchOnce produces an empty frontier.
        while(SearchOnceOuter.Count!=0)
        {
            SearchOnce (SearchOnceOuter);
            if(SearchOnceEvent!=null)
            {
                SearchOnceEvent();
            }
            yield return new WaitForSeconds (waitSeconds);
        }
    }
    
    private void SearchOnce(Dictionary<int, float> visitedOuter)
    {
        SearchOnceOuter=new Dictionary<int, float> ();
        foreach (var key_value in visitedOuter ) {
            
            IList<GraphEdge> edges = mGraph.Edges (key_value.Key);
            for(int i=0;i<edges.Count;i++)
            {
                GraphEdge edge = edges[i];

                float addCost= EdgeCostEvent (ref edge, ref mGraph, key_value.Value);

                // A cost of 0 or less means the edge cannot be crossed.
                if (addCost > 0)
                {
                    float newTotal = key_value.Value + addCost;
                    
                    // Only the first edge to reach a node adds it; a later edge on the same step
                    // can only lower its entry. For example, if two edges reach node 7 with totals
                    // 3 and then 2, node 7 is added at 3 and then updated to 2.
                    if (mVisited [edge.To()] == const_unvisited) {
                        if (!SearchOnceOuter.ContainsKey (edge.To()))
                            SearchOnceOuter.Add (edge.To(), newTotal);
                        mVisited [edge.To()] = const_visited;
                    }

                    if (SearchOnceOuter.ContainsKey (edge.To()) && newTotal <SearchOnceOuter [edge.To()])
                        SearchOnceOuter [edge.To ()] = newTotal;
                }
            }
        }
    }
    
    public delegate float EdgeCostHandler (ref GraphEdge edge, ref GraphSparse sparse, float cur);

    protected event EdgeCostHandler EdgeCostEvent;
    
}
