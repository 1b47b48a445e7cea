/*
 * Draws the range outlines and cell markers used when choosing attacks and moves on the hex world
 * map, and works out which cells and enemies an army can reach. WorldAttackUtil keeps two lazily
 * created VectorLine objects, each carrying a ShowLine component; the first draws the inner or
 * single range, the second the outer one. ShowLine turns a set of cells into its border vertices
 * and tweens the outline outward from the source cell. Pooled markers fill the band between two
 * limits until HideRegion or HideHexMarkers returns them.
 */
using HoneyComb;
using PlaneHexMap;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Thrift.Collections;

public class ShowLine : MonoBehaviour
{
  /// <summary>
  /// Set by CheckAndCreateVectorLine right after this component is added.
  /// </summary>
  public VectorLine line;
  /// <summary>
  /// linePoints holds the outline at full size; lineUpdatePoints is a same-length buffer refilled
  /// with the scaled outline on each tween step.
  /// </summary>
  List<Vector3> linePoints;
  List<Vector3> lineUpdatePoints;

  List<Vector3i> outLines = new List<Vector3i>();
  Dictionary<Vector3i, Transform> outLineTrans = new Dictionary<Vector3i, Transform>();
  public Vector3 lineCenter = Vector3.zero;

  /// <summary>
  /// Limit and source saved by the hex-coordinate ShowAttack, so SetAttackLinePosition can redraw
  /// the same range around a new cell.
  /// </summary>
  float buildAttackLimit = 0f;
  Vector3i buildAttackSource = Vector3i.zero;

  void Start()
  {
    // Kept hidden until the first tween update turns it on.
    line.active = false;
  }

  public void ShowAttack(int unitID, int iSource, float dLimit)
  {
    float height = 0.08f;
    // The node's 2D world position supplies x and z; y is the fixed height.
    var pos = WorldUtil.GetHexNode(iSource).GetWorldPos();
    lineCenter = new Vector3(pos.x, height, pos.y);

    var vs = WorldAttackUtil.GetRegionAttackByUnitID(unitID, iSource, dLimit);
    InitLine(WorldUtil.IdsToVector3is(vs), height);

    TweenAttack();
  }

  void TweenAttack()
  {
    // Drives OnLineTweenUpdate from 0 to 1 over 0.6 seconds with spring easing, growing the
    // outline from the source cell to full size.
    iTween.ValueTo(gameObject, iTween.Hash ("time", 0.6f, "from", 0, "to", 1, "easetype", iTween.EaseType.spring,
      "onupdate", "OnLineTweenUpdate", "looptype", iTween.LoopType.none));
  }

  public void ShowMove(int unitID, int iSource, float dLimit)
  {
    // Move outlines use a lower center height, 0.05, than attack outlines.
    float height = 0.05f;
    var pos = WorldUtil.GetHexNode(iSource).GetWorldPos();
    lineCenter = new Vector3(pos.x, height, pos.y);
    var vs = WorldMoveUtil.GetRegionMoveInludeEnemy(unitID, iSource, dLimit);
    InitLine(WorldUtil.IdsToVector3is(vs), height);
    TweenMove();

    outLines = WorldUtil.IdsToVector3is(vs);
    HideLine();
  }

  void TweenMove()
  {
    iTween.ValueTo(gameObject, iTween.Hash ("time", 0.6f, "from", 0, "to", 1, "easetype", iTween.EaseType.spring,
      "onupdate", "OnLineTweenUpdate", "looptype", iTween.LoopType.none));
  }

  public void ShowAttack(Vector3i source, float limit)
  {
    buildAttackSource = source;
    buildAttackLimit = limit;
    float height = 0.08f;
    var pos = HexCoordinates.HexToWorld(source);
    lineCenter = new Vector3(pos.x, height, pos.y);
    // The radius is rounded up, so a limit of 2.3 covers cells out to distance 3.
    InitLine(HexNeighbors.GetRange(source, Mathf.CeilToInt(limit)), height);
    TweenAttack();
  }

  public void SetAttackLinePosition(Vector3i source)
  {
    // Redraws only when the cell changes, and does so at full scale without a tween, so the
    // outline jumps to the new cell at once.
    if (buildAttackSource != source)
    {
      buildAttackSource = source;
      float height = 0.08f;
      var pos = HexCoordinates.HexToWorld(source);
      lineCenter = new Vector3(pos.x, height, pos.y);
      InitLine(HexNeighbors.GetRange(source, Mathf.CeilToInt(buildAttackLimit)), height);
      OnLineTweenUpdate(1.0f);
    }
  }

  public void HideLine()
  {
  }


  void InitLine(List<Vector3i> vs, float height)
  {
    // Border vertices of the cell set. With fewer than two there is no outline, and any points
    // from an earlier call are kept.
    var overSightVertex = WorldRegionUtil.GetRingVertex(vs);
    if (overSightVertex.Count < 2)
      return;
    linePoints = new List<Vector3>();
    for (int i = 0; i < overSightVertex.Count; i++)
    {
      linePoints.Add(new Vector3(overSightVertex[i].x, 0.08f, overSightVertex[i].y));
    }
    // Copy sized like linePoints so OnTweenUpdate can write into it by index.
    lineUpdatePoints = new List<Vector3>(linePoints);
  }

  public void OnLineTweenUpdate(float scale)
  {
    OnTweenUpdate(linePoints, lineCenter, scale);
  }

  void OnTweenUpdate(List<Vector3> points, Vector3 center, float scale)
  {
    for (int i = 0; i < points.Count; i++)
    {
      // Each point moves to center + (point - center) * scale. With center (0, 0.08, 0), point (2,
      // 0.08, 0) and scale 0.5, it is drawn at (1, 0.08, 0); scale 0 collapses the outline onto
      // the center.
      var diff = points[i] - center;
      lineUpdatePoints[i] = diff.normalized * diff.magnitude * scale + center;
    }
    // Closed spline of 250 segments, matching the 251 points each line is created with.
    line.MakeSpline(lineUpdatePoints.ToArray(), 250, true);
    line.active = true;

    line.Draw3D();
  }
}

public class WorldAttackUtil
{
  /// <summary>
  /// Shared by all callers and rebuilt by CheckAndCreateVectorLine when missing.
  /// </summary>
  public static VectorLine lineAttack1;
  public static VectorLine lineAttack2;
  /// <summary>
  /// Markers from the last ShowHexMarkers call; null when none are shown.
  /// </summary>
  static List<Transform> hexMarkers;
  public static void ShowCatapultRegion(int unitID, int iSource, float fInner, float fOuter)
  {
    ShowHexMarkers(iSource, fInner, fOuter);
    CheckAndCreateVectorLine();
    // No inner outline is drawn for a zero or negative inner limit.
    if (fInner > 0)
    {
      lineAttack1.vectorObject.GetComponent<ShowLine>().ShowAttack(unitID, iSource, fInner);
    }
    lineAttack2.vectorObject.GetComponent<ShowLine>().ShowAttack(unitID, iSource, fOuter);
  }

  public static void ShowHexMarkers(int iSource, float fInner, float fOuter)
  {
    var inner = GetRegionAttackByIndex(iSource, fInner);
    var outer = GetRegionAttackByIndex(iSource, fOuter);
    // The list is replaced without despawning earlier markers, so HideHexMarkers should run before
    // a new call.
    hexMarkers = new List<Transform>();
    // Only cells in the outer range and not in the inner one get a marker.
    var vs = outer.Except(inner).ToList();
    foreach (var id in vs)
    {
      var marker = PoolManager.Pools["Global"].Spawn("ranMarker");
      var pos = WorldCoordUtil.IdToWorld(id);
      // Placed just above the ground, at 0.01.
      marker.position = new Vector3(pos.x, 0.01f, pos.y);
      hexMarkers.Add(marker);
    }
  }

  public static void SetLinePosition(Vector3i pos)
  {
    // Only lines that exist and are shown follow the new cell.
    if (lineAttack1 != null && lineAttack1.vectorObject != null && lineAttack1.active)
    {
      lineAttack1.vectorObject.GetComponent<ShowLine>().SetAttackLinePosition(pos);
    }
    if (lineAttack2 != null && lineAttack2.vectorObject != null && lineAttack2.active)
    {
      lineAttack2.vectorObject.GetComponent<ShowLine>().SetAttackLinePosition(pos);
    }
  }

  /// <summary>
  /// Hex-coordinate version: it draws the outlines but places no markers.
  /// </summary>
  public static void ShowBuildAttack(Vector3i source, float fMin, float fMax)
  {
    CheckAndCreateVectorLine();
    if (fMin > 0)
    {
      lineAttack1.vectorObject.GetComponent<ShowLine>().ShowAttack(source, fMin);
    }
    lineAttack2.vectorObject.GetComponent<ShowLine>().ShowAttack(source, fMax);
  }


  public static void HideHexMarkers()
  {
    if (hexMarkers != null)
    {
      foreach (var m in hexMarkers)
      {
        PoolManager.Pools["Global"].Despawn(m);
      }
      hexMarkers.Clear();
    }
    hexMarkers = null;
  }

  /// <summary>
  /// Single-range version: it places markers with an inner limit of -1 and draws the outline on
  /// lineAttack1 only.
  /// </summary>
  public static void ShowRegion(int unitID, int iSource, float dLimit)
  {
    ShowHexMarkers(iSource, -1, dLimit);
    CheckAndCreateVectorLine();
    lineAttack1.vectorObject.GetComponent<ShowLine>().ShowAttack(unitID, iSource, dLimit);
  }

  static void CheckAndCreateVectorLine()
  {
    // The layer is set on every call, before any line is built.
    VectorLine.vectorLayer3D = 31;
    // If either line or its game object is missing, both are rebuilt together with fresh ShowLine
    // components.
    if (lineAttack1 == null || lineAttack1.vectorObject == null ||
     lineAttack2 == null || lineAttack2.vectorObject == null)
    {
      // The 251 points hold the 250-segment spline drawn by ShowLine; 32 is the line width.
      lineAttack1 = new VectorLine("AttackSpline1", new Vector3[251], Resources.Load("Materials/lines/lineattack") as Material, 32, LineType.Continuous, Joins.Weld);
      lineAttack1.layer = 0;

      lineAttack2 = new VectorLine("AttackSpline2", new Vector3[251], Resources.Load("Materials/lines/lineattack") as Material, 32, LineType.Continuous, Joins.Weld);
      lineAttack2.layer = 0;

      ShowLine showLineComponent = lineAttack1.vectorObject.AddComponent<ShowLine>();
      showLineComponent.line = lineAttack1;
      ShowLine showLineComponent2 = lineAttack2.vectorObject.AddComponent<ShowLine>();
      showLineComponent2.line = lineAttack2;
    }
  }

  public static void HideRegion()
  {
    HideHexMarkers();
    if (lineAttack1 != null)
    {
      lineAttack1.active = false;
      if (lineAttack1.vectorObject != null)
      {
        // Any tween still running is destroyed; otherwise its next update would call OnTweenUpdate
        // and set the line active again.
        var it = lineAttack1.vectorObject.GetComponent<iTween>();
        if (it != null)
        {
          NGUITools.DestroyImmediate(it);
        }
      }
    }

    if (lineAttack2 != null)
    {
      lineAttack2.active = false;
      if (lineAttack2.vectorObject != null)
      {
        var it = lineAttack2.vectorObject.GetComponent<iTween>();
        if (it != null)
        {
          NGUITools.DestroyImmediate(it);
        }
      }
    }
  }

  public static bool TargetAllowAttack(int unitID, int iSource, int iTarget, float min, float max)
  {
    // Returns false when either cell is missing or no army stands on the source cell. Otherwise
    // the target must lie in the band between min and max around the source.
    HexNode sourceNode = WorldUtil.GetHexNode(iSource);
    HexNode targetNode = WorldUtil.GetHexNode(iTarget);
    if (sourceNode == null || targetNode == null)
    {
      return false;
    }
    ArmyUnit pArmyUnit = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(sourceNode));
    if (pArmyUnit == null)
    {
      return false;
    }
    var vs = GetRegionAttackByUnitID(unitID, iSource, min, max);
    if (vs.Contains(iTarget))
    {
      return true;
    }
    return false;
  }

  public static List<int> GetCanAttackEnemys(int iSource, GraphSearch search = null)
  {
    List<int> result = new List<int>();
    int iArmyID = WorldArmyUtil.GetArmyID(WorldUtil.GetHexNode(iSource));
    ArmyUnit pArmyUnit = HubDataUtil.Get_ArmyUnit(iArmyID);
    if (pArmyUnit == null || search == null)
    {
      return result;
    }
    FightAttribute fightAtt = pArmyUnit.GetAttribute<FightAttribute>();
    // search defaults to null; with no search there are no targets to return.
    Dictionary<int, List<int>> regions = search.GetFarRegion();
    // Each region maps a key to a list of cells. The key is added once, at the first cell that is
    // either the search source while action points remain, or reachable for less than
    // curActionVal. With curActionVal 3, a cell costing 2 qualifies and one costing 3 does not.
    foreach (var item in regions)
    {
      var ids = item.Value;
      for (int i = 0; i < ids.Count; i++)
      {
        var target = ids[i];
        if ((target == search.iSource && fightAtt.curActionVal > 0) || search.search.GetCostToTarget(target) < fightAtt.curActionVal)
        {
          result.Add(item.Key);
          break;
        }
      }
    }
    return result;
  }

  /// <summary>
  /// Attack the number of enemy points can be selected
  /// </summary>
  /// <returns>The enemys count.</returns>
  public static int AttackEnemysCount(GraphSearch search, ArmyUnit u, int target)
  {
    int count = 0;
    FightAttribute fightAtt = u.GetAttribute<FightAttribute>();
    Dictionary<int, List<int>> regions = search.GetFarRegion();
    foreach (var item in regions)
    {
      var ids = item.Value;
      // Counts the regions whose cell list contains target. The reach test depends only on target,
      // so the result is either that number or 0: a target in two regions costing 1 with
      // curActionVal 3 gives 2.
      if(ids.Contains(target))
      {
        if ((target == search.iSource && fightAtt.curActionVal > 0) || search.search.GetCostToTarget(target) < fightAtt.curActionVal)
        {
          count++;
        }
      }
    }
    return count;
  }

  /// <summary>
  /// Within the attack range of optional attack points
  /// </summary>
  /// <returns>The attack candidate nodes.</returns>
  /// <param name="search">Search.</param>
  /// <param name="enemy">Enemy.</param>
  public static List<int> GetAttackCandidateNodes(ArmyUnit army, ArmyUnit enemy, GraphSearch search = null)
  {
    List<int> result = new List<int>();
    FightAttribute fightAtt = army.GetAttribute<FightAttribute>();

    // search is dereferenced without a null check, so callers must pass one despite the default.
    var ens = search.GetFarRegion(enemy.GetAttribute<ComAttribute>().clientID);
    for (int i = 0; i < ens.Count; i++)
    {
      var target = ens[i];
      // Same reach test as GetCanAttackEnemys, applied to this enemy's own cells; the passing
      // cells themselves are returned.
      if ((target == search.iSource && fightAtt.curActionVal > 0) || search.search.GetCostToTarget(target) < fightAtt.curActionVal)
      {
        result.Add(target);
      }
    }
    return result;
  }

  public static List<int> GetRegionAttackByUnitID(int unitID, int iSource, float dLimit)
  {
    // The returned list is the one built by GetRegionAttackByIndex.
    List<int> result = GetRegionAttackByIndex(iSource, dLimit);
    HexNode pStart = WorldUtil.GetHexNode(iSource);
    if (pStart == null)
    {
      return result;
    }
    ArmyUnit pArmyUnit = HubDataUtil.Get_ArmyUnit(unitID);
    if (pArmyUnit == null)
    {
      return result;
    }

    return result;
  }

  public static List<int> GetRegionAttackByUnitID(int unitID, int iSource, float min, float max)
  {
    List<int> result = GetRegionAttackByIndex(iSource, min, max);
    HexNode pStart = WorldUtil.GetHexNode(iSource);
    if (pStart == null)
    {
      return result;
    }
    ArmyUnit pArmyUnit = HubDataUtil.Get_ArmyUnit(unitID);
    if (pArmyUnit == null)
    {
      return result;
    }

    return result;
  }

  public static List<int> GetRegionAttackByIndex(int iSource, float min, float max)
  {
    // Both limits are rounded up, so 1.2 and 3.5 become 2 and 4. GetRange takes the outer radius
    // first, then the inner.
    int inner = Mathf.CeilToInt(min);
    int outer = Mathf.CeilToInt(max);
    // The source cell must exist, since its position is read directly.
    var vs = HexNeighbors.GetRange(WorldUtil.GetHexNode(iSource).position, outer, inner);
    return WorldUtil.Vector3isToIds(vs);
  }

  public static List<int> GetRegionAttackByIndex(int iSource, float dLimit)
  {   
    // The radius is dLimit rounded up, so 2.1 gives 3; the source cell must exist.
    var vs = HexNeighbors.GetRange(WorldUtil.GetHexNode(iSource).position, Mathf.CeilToInt(dLimit));
    return WorldUtil.Vector3isToIds(vs);
  }
}
