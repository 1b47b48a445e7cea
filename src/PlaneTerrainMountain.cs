/*
 * Mountain tile that, on Awake, adds a random mountain model from MapTerrainRes with a random yaw,
 * and sometimes a firefly effect.
 */
using UnityEngine;

public class PlaneTerrainMountain : PlaneTerrainBase
{
  /// <summary>
  /// A separate static counter from the forest one: only one mountain tile gets fireflies until any
  /// mountain tile is destroyed.
  /// </summary>
  protected static int GlowwormCounter = 0; //Fireflies
  protected static int maxGlowwormCount = 1; //Fireflies maximum number
  public GameObject shanmaiMounter;
  void Awake()
  {
    SetPos();
    CreateTerrain();
  }

  protected void CreateTerrain()
  {
    var info = Vector3.zero;
    // GetRandomMountain writes the model's local offset into info.
    GameObject t1 = Instantiate(MapTerrainRes.Instance().GetRandomMountain(ref info)) as GameObject;
    t1.transform.parent = transform;
    t1.transform.localPosition = info;
    t1.transform.localRotation = Quaternion.Euler(new Vector3(-90, Random.Range(0f, 360f), 0));

    //Generates fireflies
    if (GlowwormCounter < maxGlowwormCount && Random.Range(0, 2) == 1)
    {
      // Random.Range(0, 2) yields 0 or 1, so the check passes half the time.
      GlowwormCounter++;
      GameObject eff = Instantiate(Resources.Load(PathConst.ResEffectRoot + "yinghuochong_Pre")) as GameObject;
      eff.GetComponent<GlowwormEff>().emissionRate = 2;
      eff.transform.position = transform.position;
      eff.transform.parent = transform;
    }
  }

  void OnDestroy()
  {
    GlowwormCounter = 0;
  }
}
