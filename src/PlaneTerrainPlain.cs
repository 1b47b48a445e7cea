/*
 * Plain tile that only snaps to the base height of zero on Awake.
 */
using UnityEngine;

public class PlaneTerrainPlain : PlaneTerrainBase
{
  void Awake()
  {
    SetPos();
    CreateTerrain();
  }

  protected void CreateTerrain()
  {
  }
}
