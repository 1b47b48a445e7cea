/*
 * Shakes a camera transform by jittering its local position around a remembered origin for a set
 * time, then restores that position; a static instance gives global access.
 */
#region

using UnityEngine;

#endregion

public class CameraShake : MonoBehaviour
{
	public float shakeAmount = 0.2f;

	public float decreaseFactor = 1.0f;
	private Vector3 originalPos;
	public Transform camTransform;
	public float shake = 0;
	public bool bShaking = false;

	public static CameraShake instance = null;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}


	private void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}

	/// <summary>
	/// Forwards to the CameraShake component on instance.camTransform, so that object must carry
	/// one.
	/// </summary>
	public static void Shake(float shakeTime, float shakeDis = 0.05f, bool bReset = false)
	{
		CameraShake cameraShake = instance.camTransform.GetComponent<CameraShake>();
		cameraShake.DoShake(shakeTime, shakeDis, bReset);
	}

	public void DoShake(float shakeTime, float shakeAmount, bool bReset = false)
	{
		if (bReset)
		{
			shake         = 0;
			camTransform.localPosition  = originalPos;
		}
		// A running shake is not replaced unless bReset clears it first; the current local
		// position becomes the new origin.
		if (shake == 0)
		{
			bShaking = true;
			shake = shakeTime;
			this.shakeAmount = shakeAmount;
			originalPos      = camTransform.localPosition;
		}
	}

	private void Update()
	{
		if (bShaking)
		{
			if (shake > 0)
			{
				// Each frame offsets the camera by a random point inside a sphere of radius
				// shakeAmount. shake counts down by deltaTime times decreaseFactor, so a value of
				// 0.5 with factor 1 lasts about half a second.
				camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
				shake -= Time.deltaTime * decreaseFactor;
			}
			else
			{
				shake = 0f;
				bShaking = false;
				camTransform.localPosition = originalPos;
			}
		}
	}
}
