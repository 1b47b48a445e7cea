/*
 * Region helpers for hex areas around a source. They list node indices within a radius, turn the
 * border of a range into 2D world-space corner points for outlines, and show or hide ring markers
 * through BattleHexMarkers. Ranges come from HexNeighbors.GetRange. Outline points come from the
 * RingSegmentVertex entries of HexNeighbors.GetRingVertexs, each of which gives a hex and the
 * corner directions to emit.
 */
using System.Collections.Generic;
using HoneyComb;
using PlaneHexMap;
using UnityEngine;

public class WorldRegionUtil
{

    //获得以sourceHex为中心，半径为fLimit向上取整的六边形地块union。
    public static List < int > GetRegionLos (int iSource, float fLimit)
    {
        HexNode hn = WorldUtil.GetHexNode (iSource);
        if (hn == null) {
            return new List < int >();
        }

        // The radius is rounded up, so fLimit 2.1 gives a range of 3. Positions with no generated
        // node are dropped by Vector3isToIds.
        List <Vector3i> range = HexNeighbors.GetRange(hn.position, Mathf.CeilToInt (fLimit));
        return WorldUtil.Vector3isToIds (range);
    }
    
    //获得视野范围六边形的顶点。
    public static List< Vector2 > GetLosRegionVertex (Vector3i iSource, int los)
    {
        List <Vector2>  pos = new  List<Vector2 >();
        List <Vector3i> range = HexNeighbors.GetRange(iSource, los);
        List<HexNeighbors.RingSegmentVertex> vertexs=HexNeighbors.GetRingVertexs(range);
        
        foreach(var element in vertexs)
        {
            Vector3i myHex=element.hex;
            for (int index = 0; index < element.dir.Count; index++) 
			{
                int hexDir = element.dir [index];
                Vector3i corner = myHex + HexCorners.corners [hexDir];
                // Points are appended in the order GetRingVertexs lists hexes and directions, so
                // the list follows that order.
                Vector2 position = HexCoordinates.HexToWorld (corner);
                pos.Add (position);
            }
        }
        
        return pos;
    }
    
    //显示ring的方法。
    public static void ShowRing(List <int> ids, Color color)
    {
        // Does nothing when no marker instance exists, so it can be called before the markers are
        // set up.
        if (BattleHexMarkers.instance == null) {
            return;
        }
        List <Vector3i> vecs = WorldUtil.IdsToVector3is (ids);
        BattleHexMarkers.instance.ShowRing (vecs, color);
    }
    
    //隐藏ring的方法。
    public static void HideRing()
    {
        if (BattleHexMarkers.instance == null) {
            return;
        }
        BattleHexMarkers.instance.Reset ();
    }
    
    //获得ring的边沿线。
    public static List<Vector2> GetRingVertex(List<Vector3i> range)
    {
        List <Vector2>  pos = new  List<Vector2 >();
        List<HexNeighbors.RingSegmentVertex> vertexs=HexNeighbors.GetRingVertexs(range);
        foreach(var element in vertexs)
        {
            Vector3i myHex=element.hex;
            for (int index = 0; index < element.dir.Count; index++) 
			{
                int hexDir = element.dir [index];
                Vector3i corner = myHex + HexCorners.corners [hexDir];
                Vector2 position = HexCoordinates.HexToWorld (corner);
                int newHexDir=0;
                float extraValue=0;
                // The first corner of each hex is offset along the next corner direction by 2% of
                // Hex.Radius, and later corners along their own direction by 20%. Because the
                // value is negative, points move against those directions. With a Radius of 1, a
                // later corner shifts 0.2 units.
                if(index==0)
                {
                    newHexDir=HexDir.Forward(hexDir,1);
                    extraValue=-Hex.Radius*0.02f;
                }
                else
                {
                    newHexDir=hexDir;
                    extraValue=-Hex.Radius*0.2f;
                }
                Vector2 extraVec = HexCoordinates.HexToWorld (HexCorners.corners[newHexDir]).normalized;
                position += extraVec * extraValue;
                pos.Add (position);
            }
        }
        return pos;
    }
}
