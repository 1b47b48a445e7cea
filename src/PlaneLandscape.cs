/*
 * Sets up a hexagonal map of rows by cols cells, taking its static offset from the middle cell. It
 * also holds helpers for building flat water meshes. CreateWaterPart appends one six-corner
 * polygon at height zero to shared vertex, UV and index lists, and GetUV supplies each corner's
 * UV.
 */
using UnityEngine;
using PlaneHexMap;
using System.Collections.Generic;
using HoneyComb;

public class PlaneLandscape : MonoBehaviour
{
  public GameObject Terrain;
  protected HexagonalMap mMap;
  public int rows = 20;
  public int cols = 20;
  protected int Center;

  void Awake()
  {

  }

  public void Init()
  {
    // Middle cell as a flat index (row times cols plus column) using integer division. For 20 by
    // 20 this is 10*20+10 = 210, which splits back into row 210/20 = 10 and column 210%20 = 10.
    // For 5 by 4 it is 2*4+2 = 10, giving row 2 and column 2.
    Center = rows / 2 * cols + cols / 2;
    // The static offset is assigned before the map is constructed.
    HexagonalMap.mOffSet = HexagonalMap.GetSpaceRef(Center / cols, Center % cols);
    mMap = new HexagonalMap(rows, cols);
  }

  public void Create(int borderRadius)
  {

  }

  public void CreateWater()
  {

  }

  /// <summary>
  /// Maps a world x or z in the fixed range -100..100 linearly to 0..1. For example, -100 gives 0,
  /// 0 gives 0.5 and 50 gives 0.75; points outside that range give UVs outside 0..1.
  /// </summary>
  Vector2 GetUV(float x, float y)
  {
    float xMin = -100;
    float xMax = 100;
    float yMin = -100;
    float yMax = 100;

    float u = (x - xMin) / (xMax - xMin);
    float v = (y - yMin) / (yMax - yMin);
    return new Vector2(u, v);
  }

  void CreateWaterPart(List<Vector2> vs, List<Vector3> vertexs, List<Vector2> uvs, List<int> indexs)
  {
    // Offset of the new vertices in the shared list, so the indices below point at this polygon's
    // own vertices. vs must hold at least six points.
    var index = vertexs.Count;
    
    var ys = 0f;
    Vector3 v1 = new Vector3(vs[0].x, ys, vs[0].y);
    Vector3 v2 = new Vector3(vs[1].x, ys, vs[1].y);
    Vector3 v3 = new Vector3(vs[2].x, ys, vs[2].y);
    Vector3 v4 = new Vector3(vs[3].x, ys, vs[3].y);
    Vector3 v5 = new Vector3(vs[4].x, ys, vs[4].y);
    Vector3 v6 = new Vector3(vs[5].x, ys, vs[5].y);

    vertexs.Add(v1); uvs.Add(GetUV(v1.x, v1.z));
    vertexs.Add(v2); uvs.Add(GetUV(v2.x, v2.z));
    vertexs.Add(v3); uvs.Add(GetUV(v3.x, v3.z));
    vertexs.Add(v4); uvs.Add(GetUV(v4.x, v4.z));
    vertexs.Add(v5); uvs.Add(GetUV(v5.x, v5.z));
    vertexs.Add(v6); uvs.Add(GetUV(v6.x, v6.z));
  
    // Four triangles over the six corners; the order within each triple sets which side Unity
    // treats as the front face.
    indexs.Add(index + 1); indexs.Add(index); indexs.Add(index + 5);
    indexs.Add(index + 2); indexs.Add(index + 1); indexs.Add(index + 5);
    indexs.Add(index + 3); indexs.Add(index + 2); indexs.Add(index + 4);
    indexs.Add(index + 4); indexs.Add(index + 2); indexs.Add(index + 5);
  }
}
