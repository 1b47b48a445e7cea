/*
 * Lookups between the world's hex node indices, cube positions and nodes. Index lookups go through
 * World's graph and position lookups through its hexes map. The position-based forms return null
 * or -1 for a position with no generated hex, and the direction lookup returns null when the node
 * has no edge that way.
 */
using System.Collections.Generic;
using HoneyComb;
using UnityEngine;
using PlaneHexMap;

public class WorldUtil
{

    //根据HexNode的index找到HexNode。
    public static HexNode GetHexNode (int idx)
    {
        HexNode hn = World.GetInstance ().graph.GetNode (idx) as HexNode;
        return hn;
    }
    //批量通过HexNode的index找到Position(Vector3i)。
    public static List < Vector3i > IdsToVector3is (List < int > ids)
    {
        List < Vector3i > vecs = new List < Vector3i > ();
        
        foreach (int element in ids) {
            // Each ID is expected to resolve to a node. Vector3isToIds, by contrast, skips
            // positions that have no node.
            vecs.Add (GetHexNode (element).position);
        }
        return vecs;
    }
    //批量通过Position(Vector3i)找到HexNode的index。
    public static List < int > Vector3isToIds (List < Vector3i > vecs)
    {
        List <int> ret = new List<int> ();
        
        foreach (Vector3i element in vecs) {
            
            HexNode map_hn = GetHexNode (element);
            
            // Positions outside the generated map are dropped, so the result can be shorter than
            // the input.
            if (map_hn != null) {
                ret.Add (map_hn.Index ());

            }
        }
        
        return ret;

    }
    //根据Position(Vector3i)找到HexNode的index。
    public static int GetIndex (Vector3i position)
    {
        if (World.GetInstance ().hexes.ContainsKey (position)) {
            HexNode map_hn = World.GetInstance ().hexes [position];
            return map_hn.Index ();
        }
        // -1 marks a position with no generated hex.
        return -1;
    }
    //根据Position(Vector3i)判断HexNode是否已经生成。
    public static bool IsHexValid (Vector3i position)
    {
        return World.GetInstance ().hexes.ContainsKey (position);
    }
    //根据Position(Vector3i)找到HexNode。
    public static HexNode GetHexNode (Vector3i position)
    {
        if (World.GetInstance ().hexes.ContainsKey (position)) {
            return World.GetInstance ().hexes [position];
        }
        return null;
    }
    //获得一个随机的HexNode。
    public static HexNode GetRandomNode ()
    {
        List <HexNode> all = new List<HexNode> (World.GetInstance().hexes.Values);
        // Unity's integer Random.Range excludes the upper bound, so res falls in 0..Count-1.
        int res = Random.Range (0, all.Count);
        return all[res];
    }
    //根据HexNode的index获得周围的HexNode。
    public static List< HexNode > GetNeighborNodes (int idx)
    {
        var hexList = World.GetInstance ().graph.GetNeighborNodes (idx);
        return hexList;
    }
    //根据HexNode的index,方向获得对应的HexEdge。
    public static HexEdge GetHexEdge (int idx, NodeEdgeDir dir)
    {
        HexEdge hex = World.GetInstance ().graph.GetHexEdge (idx, dir);
        return hex;
    }
    //根据HexNode的index,方向获得对应的HexNode，如果没有该方向的HexEdge，返回null。
    public static HexNode GetHexNode (int idx, NodeEdgeDir dir)
    {
        // A missing edge in that direction gives null instead of a node.
        HexEdge hexEdge = GetHexEdge (idx, dir);
        if (hexEdge != null) {
            return GetHexNode (hexEdge.To ());
        }
        return null;
    }
}
