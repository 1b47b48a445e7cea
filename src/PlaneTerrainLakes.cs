/*
 * Lake tile sunk to -0.13, positioned in Start and also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlaneTerrainLakes : PlaneTerrainBase
{
  void Start()
  {
    SetPos();
    CreateTerrain();
  }

  protected override float GetHeight()
  {
    return -0.13f;
  }

  protected void CreateTerrain()
  {

  }
}
