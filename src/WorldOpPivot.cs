using UnityEngine;
/// <summary>
/// 选中标志图片
/// </summary>
public class WorldOpPivot : MonoBehaviour
{
	/// <summary>
	/// Transform where the selection marker image is placed.
	/// </summary>
	public Transform  pivot;
}
