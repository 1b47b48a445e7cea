/*
 * Keeps the sparse graph passed to its constructor next to a public Graph_SearchHexTree field.
 */
using UnityEngine;
using PlaneHexMap;
using HoneyComb;

public class GraphSearchHexTree
{
    public Graph_SearchHexTree search;
    GraphSparse graph;
    public GraphSearchHexTree(GraphSparse graph)
    {
        this.graph = graph;
    }

    public void BeginSearch(int unitID, int source, float limit, float cur)
    {

    }
}
