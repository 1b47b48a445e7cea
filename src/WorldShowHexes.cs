/*
 * Shows the spread of a region search as outline markers. Show starts WorldSearch from the source,
 * using RegionSearch.Search as the edge cost. It installs a callback that, on each step while
 * shown, spawns one pooled HexOutLine per new frontier hex, bounces it with a tween and records it
 * by position. Hide stops the search, despawns every recorded outline and clears the map, so a
 * Show after Hide starts from an empty set.
 */
using System.Collections.Generic;
using UnityEngine;
using PlaneHexMap;
using HoneyComb;

public class WorldShowHexes : Singleton <WorldShowHexes>
{
    //显示搜索范围。
    private bool show;
    public void Show(int source)
    {
        show=true;
        WorldSearch.EdgeCostHandler func = new WorldSearch.EdgeCostHandler (PlaneHexMap.RegionSearch.Search);
		Singleton<WorldSearch>.Instance.Init(PlaneHexMap.World.GetInstance().graph, func, source);
        Singleton<WorldSearch>.Instance.SearchOnceEvent = delegate () {
            Debug.Log("SearchOnceEvent");
            if(show)
            {
                foreach (var element in  Singleton<WorldSearch>.Instance.SearchOnceOuter.Keys)
                {
                    HexNode map_hn= WorldUtil.GetHexNode (element);
                    Vector3 pp = HexCoordinates.HexToWorld3D (map_hn.position);
                    // Positions that already have an outline are skipped, so each hex gets at most
                    // one marker per Show.
                    if(!outLineTrans.ContainsKey (map_hn.position))
                    {
                        Transform hexOutLine=Scene.GetPool().Spawn("HexOutLine");
                        // Placed 0.01 above the ground. The tween lifts it by 0.2 over 0.1 seconds
                        // and ping-pongs back once.
                        hexOutLine.position=new Vector3(pp.x,0.01f,pp.z);
                        TweenPosition tp = TweenPosition.Begin (hexOutLine.gameObject, 0.1f, hexOutLine.position + Vector3.up * 0.2f);
                        tp.style = UITweener.Style.PingPongOnce;
                        outLineTrans[map_hn.position] = hexOutLine;
                    }
                }
            }
        };
    }
    
    public void Hide()
    {
        show=false;
        Singleton<WorldSearch>.Instance.StopSearch();
        foreach (var element in outLineTrans )
        {
            Scene.GetPool().Despawn(element.Value);
        }
        outLineTrans.Clear();
        
    }
    Dictionary <HoneyComb.Vector3i, Transform > outLineTrans = new Dictionary<HoneyComb.Vector3i, Transform>();
}
