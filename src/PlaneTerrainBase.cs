/*
 * Base for map tile objects that also runs in edit mode: SetPos keeps x and z and sets y to
 * GetHeight, which subclasses override.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlaneTerrainBase : MonoBehaviour
{
  protected virtual float GetHeight()
  {
    return 0f;
  }

  protected void SetPos()
  {
    Vector3 pos = transform.position;
    transform.position = new Vector3(pos.x, GetHeight(), pos.z);
  }

  public void SetSettled(bool settle)
  {
    if(settle)
    {
      SetPos();
    }
    else
    {
      // Unsettled tiles sit at a fixed height of 0.15 rather than at their terrain height.
      transform.SetPositionY(0.15f);
    }
  }
}
