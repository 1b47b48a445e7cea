/*
 * Forest tile that keeps the base height of zero and, on Awake, may add a firefly effect as a
 * child.
 */
using UnityEngine;

public class PlaneTerrainForest : PlaneTerrainBase
{
  /// <summary>
  /// Static, so shared by every forest tile: at most two forest tiles get fireflies until any
  /// forest tile is destroyed and resets it to zero.
  /// </summary>
  protected static int GlowwormCounter = 0; //Fireflies
  protected static int maxGlowwormCount = 2; //Fireflies maximum number

  protected GameObject prefabTree;

  void Awake()
  {
    SetPos();
    CreateTerrain();
  }

  protected void CreateTerrain()
  {
    //Generates fireflies
    if (GlowwormCounter < maxGlowwormCount && Random.Range(0, 5) == 1)
    {
      // Random.Range with ints excludes the upper bound, so the check above passes 1 time in 5.
      GlowwormCounter++;
      GameObject eff = Instantiate(Resources.Load(PathConst.ResEffectRoot + "yinghuochong_Pre")) as GameObject;
      eff.GetComponent<GlowwormEff>().emissionRate = 5;
      eff.transform.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
      // Parented to the tile, so the effect is destroyed along with it.
      eff.transform.parent = transform;
    }
  }

  void OnDestroy()
  {
    GlowwormCounter = 0;
  }
}
