/*
 * When bValidTicktime is set, gives the object a random uniform scale, hides both children and
 * ticks once per second. Each show plays the wind sound unless the guide is playing, and
 * FixedUpdate keeps the object facing the camera's forward.
 */
using UnityEngine;

public class WindEff : MonoBehaviour {
	public bool bValidTicktime;
	public GameObject objSub1;
	public GameObject objSub2;

	public float delayTime = 0f;
	public float repeatingTime = 10f;
	public float liveTime = 3.5f;

	public float minScale = 0.5f;
	public float maxScale = 1f;

	public float delayTimeCounter;

	private bool bStarted;
	private int repeatTimeCounter;
	private float lvieTimeCounter;
	
	protected AudioObjectEx audioObj;
	
	void Start() {
		if (bValidTicktime) {
			objSub1.SetActive(false);
			objSub2.SetActive(false);

			float fscale = Random.Range(minScale, maxScale);
			gameObject.transform.localScale = new Vector3(fscale, fscale, fscale);
			InvokeRepeating("DoTick", delayTime, 1f);
		}
	}

	void DoTick()
	{
		// With the defaults (delay 0, liveTime 3.5, repeatingTime 10), the first tick shows the
		// children, the fifth hides them once the live counter reaches 4, and the tenth resets
		// both counters and shows them again.
		if (!bStarted && delayTimeCounter >= delayTime) {
			bStarted = true;
			lvieTimeCounter = 0;
			SetActive(true);
		}
		else {
			delayTimeCounter ++;
		}
		
		if (bStarted) {
			if (repeatTimeCounter < repeatingTime) {
				if (lvieTimeCounter >= liveTime) {
					SetActive(false);
				}
				repeatTimeCounter ++;
				lvieTimeCounter ++;
			}
			if (repeatTimeCounter >= repeatingTime) {
				lvieTimeCounter = 0;
				repeatTimeCounter = 0;
				SetActive(true);
			}
		}		
	}
	
	private void SetActive(bool bActive)
	{
		objSub1.SetActive(bActive);
		objSub2.SetActive(bActive);

		if (bActive && !Guide.Epitasis13GuideHandler.isPlaying) {
			AudioManager.Play(ref audioObj, "wind");
		}
	}

	//--让风花粉朝向当前相机
	void FixedUpdate()
	{
		if (transform.forward != Camera.main.transform.forward) {
			transform.forward = Camera.main.transform.forward;
		}
	}

	void OnDestroy() {
		AudioManager.Stop(audioObj);
	}
}
