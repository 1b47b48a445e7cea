/*
 * Marsh tile that sets itself to height -0.03 on Awake.
 */
using UnityEngine;

public class PlaneTerrainMarsh : PlaneTerrainBase
{
  void Awake()
  {
    SetPos();
    CreateTerrain();
  }

  protected override float GetHeight()
  {
    return -0.03f;
  }

  protected void CreateTerrain()
  {

  }
}
