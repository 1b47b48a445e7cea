/*
 * Builds the hex map as a sparse graph from a list of axial coordinates, all with one terrain
 * object ID. GetInstance creates one shared World on first use. CreateGraph replaces the graph,
 * both searches and the lookup table, then adds the nodes and the bounding rect, then the
 * neighbour edges, then the largest hex distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HoneyComb;

namespace PlaneHexMap
{
	public class World
	{
		protected static World instance ;
		public HexGraphSparse graph;
		public Dictionary<Vector3i, HexNode> hexes ;
		public GraphSearch search ;
		public GraphSearch searchAear ;
		public int maxDistanceBetweenAnyTwoHexes ;
		public Rect rect = new Rect();

		public World()
		{
		}

		public static World GetInstance ()
		{
			if (instance == null)
				instance = new World () ;
			return instance;
		}

		/// <summary>
		/// Each call discards the previous graph and searches.
		/// </summary>
		public void CreateGraph(List<Vector2i> coors, int terrainObjectID)
		{
			graph = new HexGraphSparse();
			search = new GraphSearch (graph);
			searchAear = new GraphSearch (graph, Graph_SearchDijskra.SearchMode.Once);
			hexes = new Dictionary<Vector3i,  HexNode>( );
			maxDistanceBetweenAnyTwoHexes = 0;

			// Extreme start values mean the first position replaces them; an empty list leaves the
			// rect near float limits.
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			
			foreach (Vector2i element in coors)
			{
				GraphNode gn = new HexNode( graph.GetNextFreeNodeIndex() ) ;
				graph.AddNode(gn);
				// Cube form keeps x+y+z=0, e.g. (2,-1) becomes (2,-1,-1).
				Vector3i vecint = new Vector3i(element.x, element.y, -element.x - element.y);
				HexNode gnn = gn as HexNode ;
				
				gnn.terrainObjectID =  terrainObjectID ;
				gnn.setTerrainType( TerrainUtil.GetTerrainType(  ObjectUtil.ObjectId2TemplateId( terrainObjectID ) ) ) ;
				gnn.position = vecint;
				Vector2 pos = HexCoordinates.HexToWorld(vecint);
				gnn.setPos(pos);
				
				// A repeated coordinate replaces the earlier dictionary entry, though both nodes
				// stay in the graph.
				hexes[vecint] = gnn;
				min.x = Mathf.Min(min.x, pos.x);
				min.y = Mathf.Min(min.y, pos.y);
				max.x = Mathf.Max(max.x, pos.x);
				max.y = Mathf.Max(max.y, pos.y);
			}
			
			// Padding by Hex.Radius covers the hexes' extent, not only their centres.
			rect.xMin = min.x - Hex.Radius;
			rect.xMax = max.x + Hex.Radius;
			rect.yMin = min.y - Hex.Radius;
			rect.yMax = max.y + Hex.Radius;
			
			// Runs after all nodes are in hexes; each adjacent pair gets an edge from both sides.
			foreach( GraphNode gn in graph.Nodes )
			{
				HexNode hexnodeObj = gn as HexNode;
				for (int i = 0; i < 6; ++i)
				{
					Vector3i nb = HexNeighbors.neighbours[i];
					Vector3i hexCoorTest = nb + hexnodeObj.position;
					if (hexes.ContainsKey(hexCoorTest))
					{
						HexNode nei = hexes[hexCoorTest] ;
					
						graph.AddEdge( new HexEdge( hexnodeObj.Index(), nei.Index(), (NodeEdgeDir)i ) );
					}
				}
			}

			// Checks every ordered pair, O(n²); a single hex gives 0.
			for (int i = 0; i < coors.Count; ++i)
			{
				Vector3i  hexCoorI = new Vector3i(coors[i].x, coors[i].y, -coors[i].x - coors[i].y);
				for (int j = 0; j < coors.Count; ++j)
				{
					Vector3i hexCoorJ = new Vector3i(coors[j].x, coors[j].y, -coors[j].x - coors[j].y);
					int distance = HexDistances.Distance(hexCoorI, hexCoorJ);
					maxDistanceBetweenAnyTwoHexes = Mathf.Max(maxDistanceBetweenAnyTwoHexes, distance);
				}
			}
		}



	}
}
