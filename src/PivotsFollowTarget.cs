using UnityEngine;

/// <summary>
/// Keeps a UI widget over a 3D target: the target's place in the view of the camera that draws it
/// is carried to the same place in the view of the UI camera.
/// </summary>
public class PivotsFollowTarget : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Camera gameCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
		Camera uiCam = NGUITools.FindCameraForLayer(gameObject.layer);
		if (gameCam == null || uiCam == null)
		{
			return;
		}
		Vector3 pos = uiCam.ViewportToWorldPoint(gameCam.WorldToViewportPoint(target.position));
		pos.z = transform.position.z;
		transform.position = pos;
	}
}
