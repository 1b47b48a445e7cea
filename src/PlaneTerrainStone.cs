/*
 * Stone tile that snaps to height zero and adds a random stone model from MapTerrainRes as a child
 * with a random yaw.
 */
using UnityEngine;

public class PlaneTerrainStone : PlaneTerrainBase
{
  void Awake()
  {
    SetPos();
    CreateTerrain();
  }

  protected void CreateTerrain()
  {
    var pos = Vector3.zero;
    // GetRandomStone writes the model's local offset into pos.
    GameObject t = Instantiate(MapTerrainRes.Instance().GetRandomStone(ref pos)) as GameObject;
    t.transform.parent = transform;
    t.transform.localPosition = pos;
    t.transform.localRotation = Quaternion.Euler(new Vector3(-90, Random.Range(0f, 360f), 0));
  }
}
