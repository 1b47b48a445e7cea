using UnityEngine;

/// <summary>
/// Keeps a globe marker facing the camera and sized by the camera zoom: TouchesHandler sets mScale
/// to 1 + zoom percent while zooming, so markers grow as the camera moves in.
/// </summary>
public class NavigationFollowTarget : MonoBehaviour
{
	public static float mScale = 1.0f;

	private Transform mTrans;
	private Vector3 mInitScale;

	void Awake()
	{
		mTrans = transform;
		mInitScale = mTrans.localScale;
	}

	void LateUpdate()
	{
		Camera cam = Camera.main;
		if (cam != null)
		{
			mTrans.rotation = cam.transform.rotation;
		}
		mTrans.localScale = mInitScale * mScale;
	}
}
